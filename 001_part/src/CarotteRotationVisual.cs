/*
 * Tilts the carrot visual by accumulated surface speed while grating, and otherwise eases it back
 * upright.
 */
using UnityEngine;

public class CarotteRotationVisual : MonoBehaviour
{
	public GrateCarrot carotte;
	float rotation;

	void LateUpdate ()
	{
		if (carotte.fsm.currentState == GrateCarrot.TouchState.Touching && carotte.GetComponent<CarotteGrab>().isGrabbed) {
			rotation += -carotte.smoothVelocityAlongSurface;
		} else {
			rotation = Mathf.LerpAngle (rotation, 0, Time.deltaTime * 10f);
		}
		// Clamped to -20..0 degrees, so it tilts only one way.
		rotation = Mathf.Clamp (rotation, -20, 0);
		transform.localRotation = Quaternion.Euler (0, 0, rotation);
	}
}
