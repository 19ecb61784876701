using System;
using UnityEngine;

/// <summary>
/// Easing curves on t in 0..1 (clamped). EaseIn starts slowly, EaseOut ends slowly; Step jumps
/// from 0 to 1 at the middle and Linear returns t.
/// </summary>
public static class Easing
{
	public static float EaseIn(float t, EasingType type)
	{
		t = Mathf.Clamp01(t);
		switch(type) {
			case EasingType.Step:
				return t < 0.5f ? 0f : 1f;
			case EasingType.Linear:
				return t;
			case EasingType.Sine:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			default:
				return (float)Math.Pow(t, Power(type));
		}
	}

	public static float EaseOut(float t, EasingType type)
	{
		t = Mathf.Clamp01(t);
		switch(type) {
			case EasingType.Step:
				return t < 0.5f ? 0f : 1f;
			case EasingType.Linear:
				return t;
			case EasingType.Sine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			default:
				return 1f - (float)Math.Pow(1f - t, Power(type));
		}
	}

	private static float Power(EasingType type)
	{
		switch(type) {
			case EasingType.Quadratic:
				return 2f;
			case EasingType.Cubic:
				return 3f;
			case EasingType.Quartic:
				return 4f;
			case EasingType.Quintic:
				return 5f;
			default:
				return 1f;
		}
	}
}
