/*
 * Plays an impact sound scaled by collision speed; a speed of 10 with maxSpeed 20 plays at half
 * volume.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour
{
	public SoundDefinition sound;
	public float maxSpeed = 20;

	void OnCollisionEnter2D (Collision2D other)
	{
		var vol = Mathf.Clamp01 (other.relativeVelocity.magnitude / maxSpeed);
		if (vol > 0) {
			AudioSystem.Play (sound, gameObject, vol, 1f);
		}
	}
}
