/*
 * Emits shavings under the grate in proportion to the fill lost since the last frame.
 */
using UnityEngine;

public class CarotteParticles : MonoBehaviour
{
	public GrateCarrot carotte;
	public float multiplier = 1;
	float lastFill = 1;
	float spawnCount;

	void Start ()
	{
		lastFill = carotte.fill;
	}

	void Update ()
	{
		var pos = transform.position;
		pos.x = carotte.grateSurface.transform.position.x;
		transform.position = pos;

		// Only a drop in fill counts; a rise gives zero.
		var amount = Mathf.Max (0, -(carotte.fill - lastFill));
		if (amount > 0) {
			spawnCount += amount * multiplier;
		}
		// Emits whole particles and carries the fraction over: 2.7 emits 2 and keeps 0.7.
		var spawnCountInt = Mathf.FloorToInt (spawnCount);
		if (spawnCountInt > 0) {
			spawnCount -= spawnCountInt;
			GetComponent<ParticleSystem> ().Emit (spawnCountInt);
		}

		lastFill = carotte.fill;
	}
}
