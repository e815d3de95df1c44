/*
 * Sets the grating sound's volume and pitch from carrot speed along the grate.
 */
using UnityEngine;

public class CarotteGrateSound : MonoBehaviour
{
	public GrateCarrot carotte;
	public float maxSpeed = 10;

	public bool positiveSpeed;
	public bool negativeSpeed;

	void Update()
	{
		var source = GetComponent<SoundSource> ();
		// Speed counts only while the carrot is touching the grate and held; otherwise the sound
		// fades out.
		var velocity = (carotte.fsm.currentState == GrateCarrot.TouchState.Touching && carotte.GetComponent<CarotteGrab>().isGrabbed) ? carotte.velocityAlongSurface : 0;
		// Each flag lets one direction through, and a blocked direction counts as zero.
		if (!positiveSpeed && velocity > 0) {
			velocity = 0;
		}
		if (!negativeSpeed && velocity < 0) {
			velocity = 0;
		}
		velocity = Mathf.Abs (velocity);
		// With maxSpeed 10, a speed of 5 gives 0.5 and anything above 10 gives 1.
		var volume = Mathf.InverseLerp (0, maxSpeed, velocity);
		var pitch = volume;
		// Eases at rate 20·deltaTime to avoid jumps.
		source.instance.normalizedVolume = Mathf.Lerp (source.instance.normalizedVolume, volume, 20f * Time.deltaTime);
		source.instance.normalizedPitch = Mathf.Lerp (source.instance.normalizedPitch, pitch, 20f * Time.deltaTime);
	}
}
