/*
 * Maps a 0..1 progress factor through an easing curve and uses the result to interpolate between
 * two 2D points. Tween only stores the curve choice and the end points and defers to
 * FactorSampling.
 */
using UnityEngine;


public static class SimpleTween
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut
	}

	public struct Tween
	{
        private Method method;
        private bool curves;
        Vector2 posstart;
        Vector2 posend;

        public Tween( Method met , bool curve , Vector2 start, Vector2 end )
        {
            method = met;
            curves = curve;
            posstart = start;
            posend = end;
        }

        public Vector2 LinearInterpolate(float factor)
        {
            var f = SimpleTween.FactorSampling(factor, method, curves); 
            return Vector2.Lerp(posstart, posend, f);
        }
	}

	public static float FactorSampling( float factor , Method method, bool steeperCurves = false )
	{
		// Clamp the value
		float val = Mathf.Clamp01(factor);

		if (method == Method.EaseIn)
		{
			// Example: factor 0.5 gives 1 - sin(π/4) ≈ 0.293, and the steeper variant squares this
			// to ≈ 0.086.
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			if (steeperCurves) val *= val;
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(0.5f * Mathf.PI * val);

			if (steeperCurves)
			{
				val = 1f - val;
				val = 1f - val * val;
			}
		}
		else if (method == Method.EaseInOut)
		{
			// Subtracting the sine term flattens both ends of the curve: 0.25 gives 0.25 - 1/(2π)
			// ≈ 0.091, while 0.5 stays 0.5.
			val -= Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);

			if (steeperCurves)
			{
				// Steeper variant: maps the value to -1..1, applies an ease-out to the distance
				// from the middle, and maps it back with the sign kept so the curve stays
				// symmetric around 0.5.
				val = (val * 2f) - 1f;
				float sign = Mathf.Sign(val);
				val = 1f - Mathf.Abs(val);
				val = 1f - (val * val);
				val = sign * val * 0.5f + 0.5f;
			}
		}
		else if (method == Method.BounceIn)
		{
			val = 1f - BounceOut(1f - val);
		}
		else if (method == Method.BounceOut)
		{
			val = BounceOut(val);
		}
        return val;
	}

	// Bounces that settle at 1, as a ball dropped on the floor: 0.5 gives about 0.77 and 0.8 about
	// 0.94, after the peak of 1 near 0.727.
	static float BounceOut( float val )
	{
		if (val < 1f / 2.75f) return 7.5625f * val * val;
		if (val < 2f / 2.75f) { val -= 1.5f / 2.75f; return 7.5625f * val * val + 0.75f; }
		if (val < 2.5f / 2.75f) { val -= 2.25f / 2.75f; return 7.5625f * val * val + 0.9375f; }
		val -= 2.625f / 2.75f;
		return 7.5625f * val * val + 0.984375f;
	}
	
}
