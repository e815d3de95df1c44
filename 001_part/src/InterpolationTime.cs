/*
 * Fraction of the current fixed step elapsed at Time.time, clamped to 0..1.
 */
using UnityEngine;
public static class InterpolationTime
{
	public static float lerp => Mathf.InverseLerp(Time.fixedTime, Time.fixedTime + Time.fixedDeltaTime, Time.time);
}
