/*
 * Frame-time value stepping and easing curves. LerpValue moves a value toward its target without
 * overshooting, and Float reshapes a 0..1 fraction that V3 uses to blend vectors.
 */
using UnityEngine;

public enum EasingMode { Linear, In, Out, InOut }

public static class Ease {

	public static float LerpValue(float value, float target, float min, float max, float speedUp, float speedDown) {
		if(value < target) {
			value = Mathf.Clamp(value + speedUp * Time.deltaTime, value, target);
		} else {
			value = Mathf.Clamp(value - speedDown * Time.deltaTime, target, value);
		}
		return Mathf.Clamp(value, min, max);
	}

	public static float Float(float t, EasingMode mode) {
		switch(mode) {
			case EasingMode.In: return t * t;
			case EasingMode.Out: return t * (2 - t);
			// For example, t = 0.25 gives 0.125 and t = 0.75 gives 0.875.
			case EasingMode.InOut: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		}
		return t;
	}

	public static Vector3 V3(Vector3 from, Vector3 to, float t, EasingMode mode) {
		return from + (to - from) * Float(t, mode);
	}
}
