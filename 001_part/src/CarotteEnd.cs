/*
 * Places this object at the carrot's end point each frame, mirrored through the local origin when
 * inversed.
 */
using UnityEngine;

public class CarotteEnd : MonoBehaviour
{
	public GrateCarrot carotte;
	public bool inversed;

	void Update()
	{
		if (inversed) {
			transform.localPosition = (-1f) * carotte.GetEndPointLocal ();
		} else {
			transform.localPosition = carotte.GetEndPointLocal ();
		}
	}
}
