// Stand-in for SpriteStudio's player: SsSprite plays an SsAnimation frame by frame at the
// animation's rate, looping (PlayCount 0) or a number of times, and calls AnimationFinished when
// a counted play ends. SsAnimation holds its frames, parts and user keys.
using System.Collections.Generic;
using UnityEngine;

public class SsKeyValue
{
	public string String;
}

public class SsUserDataKeyFrame
{
	public int Time;
	public SsKeyValue Value;
}

public class SsPartRes
{
	public string Name;
	public List<SsUserDataKeyFrame> UserKeys = new List<SsUserDataKeyFrame>();
}

public class SsAnimation : ScriptableObject
{
	public int FPS = 30;
	public int EndFrame;
	public SsPartRes[] PartList = new SsPartRes[0];
}

public enum SsShaderType
{
	Normal,
	Additive,
	Multiply,
}

public static class SsShaderManager
{
	public static int ToSerial(SsShaderType t)
	{
		return (int)t;
	}
}

public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	[SerializeField]
	private SsAnimation animationValue;
	public float Speed = 1f;
	public bool hFlip;
	public int PlayCount;
	public AnimationCallback AnimationFinished;

	private float frame;
	private int played;
	private bool playing;

	public SsAnimation Animation
	{
		get { return animationValue; }
		set {
			animationValue = value;
			frame = 0f;
			played = 0;
			playing = value != null;
		}
	}

	public float AnimFrame
	{
		get { return frame; }
		set { frame = value; }
	}

	public void Play()
	{
		played = 0;
		playing = animationValue != null;
	}

	private void Update()
	{
		if (!playing || animationValue == null) {
			return;
		}
		frame += Speed * animationValue.FPS * Time.deltaTime;
		var end = animationValue.EndFrame;
		if (frame <= end) {
			return;
		}
		played++;
		if (PlayCount <= 0 || played < PlayCount) {
			frame = end > 0 ? frame % (end + 1) : 0f;
			return;
		}
		frame = end;
		playing = false;
		if (AnimationFinished != null) {
			AnimationFinished(this);
		}
	}
}
