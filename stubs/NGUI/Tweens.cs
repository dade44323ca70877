// Stand-in for NGUI's tweens: UITweener moves its value over frames after its delay and duration
// with its method, then calls its finish callbacks once; ResetToBeginning replays.
// TweenPosition, TweenScale and TweenAlpha drive a transform's position, scale and a rect's alpha.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	private float elapsed;
	private readonly List<EventDelegate.Callback> onFinished = new List<EventDelegate.Callback>();

	public float tweenFactor { get; private set; }

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	public void ResetToBeginning()
	{
		elapsed = 0f;
		tweenFactor = 0f;
		Sample(0f);
	}

	public abstract void SetStartToCurrentValue();

	protected abstract void OnUpdate(float factor);

	private void Sample(float factor)
	{
		float f = factor;
		switch (method) {
		case Method.EaseIn:
			f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - factor));
			break;
		case Method.EaseOut:
			f = Mathf.Sin(0.5f * Mathf.PI * factor);
			break;
		case Method.EaseInOut:
			// NGUI eases in and out with f - sin(2πf) / 2π, but this stub uses a half cosine: at
			// 0.25 it gives 0.146 where NGUI gives 0.091.
			f = 0.5f - 0.5f * (float)System.Math.Cos(Mathf.PI * factor);
			break;
		}
		OnUpdate(f);
	}

	private void Update()
	{
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		tweenFactor = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		Sample(tweenFactor);
		if (tweenFactor >= 1f) {
			enabled = false;
			foreach (var callback in onFinished.ToArray()) {
				callback();
			}
		}
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.elapsed = 0f;
		comp.tweenFactor = 0f;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public override void SetStartToCurrentValue() { from = value; }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		// NGUI applies the end value at once and disables the tween when duration is zero or less;
		// here it is applied on the next Update.
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	public override void SetStartToCurrentValue() { from = value; }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { var r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { var r = GetComponent<UIRect>(); if (r != null) { r.alpha = value; } }
	}

	public override void SetStartToCurrentValue() { from = value; }
	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}
