/*
 * Drives the carrot's Animator from its fill each frame.
 */
using UnityEngine;

public class CarotteAnimation : MonoBehaviour
{
	public GrateCarrot carotte;

	void Update()
	{
		var anim = GetComponent<Animator> ();
		if (carotte.fill > 0) {
			// Normalized time is 1 - fill, so fill 0.25 plays at 0.75.
			anim.Play ("raper_karotte", -1, 1 - carotte.fill);
		} else {
			anim.SetTrigger ("carottes_sont_cuites");
		}
	}
}
