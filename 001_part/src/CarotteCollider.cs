/*
 * Each physics step, shrinks the capsule collider to match the carrot's remaining fill.
 */
using UnityEngine;

public class CarotteCollider : MonoBehaviour {
	public GrateCarrot carotte;

	void FixedUpdate()
	{
		var cap = this.GetComponent<CapsuleCollider2D>();
		var offset = cap.offset;
		var size = cap.size;
		var diam = size.y;

		// At fill 1 the offset is 0 and the width is the full length; at fill 0 the width is the
		// diameter, shifted left by (length - diam)/2.
		offset.x = -Mathf.Lerp((carotte.length - diam)/2f,0,carotte.fill);
		size.x = Mathf.Lerp(diam,carotte.length,carotte.fill);

		cap.offset = offset;
		cap.size = size;
	}
}
