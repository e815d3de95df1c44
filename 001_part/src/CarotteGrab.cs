using UnityEngine;

/// <summary>
/// Runs before default scripts so the grab state and position are set before readers see them this
/// frame.
/// </summary>
[DefaultExecutionOrder(-2)]
public class CarotteGrab : MonoBehaviour, ICustomPointerGrabEvent, ICustomPointerGrabEventSettings {
	public bool grabEnabled { get; } = true;
	public bool grabOnPressed { get; } = true;

	Vector2 offset;
	internal bool isGrabbed;

	public void OnStartGrab (InputHandle handle)
	{
		// Keeps the grab point under the pointer instead of snapping the centre to it.
		offset = transform.position - handle.position;
		isGrabbed = true;
		var rb = GetComponent<Rigidbody2D> ();
		// Kinematic while held so physics does not fight the direct position writes.
		rb.isKinematic = true;
		rb.velocity = Vector2.zero;
	}

	public void OnUpdateGrab (InputHandle handle)
	{
		var pos = handle.position + (Vector3)offset;
		pos.z = transform.position.z;
		transform.position = pos;
	}

	public void OnEndGrab (InputHandle handle)
	{
		var rb = GetComponent<Rigidbody2D> ();
		// Velocity is set before physics is re-enabled, so the release carries the drag motion.
		rb.velocity = handle.velocity;
		rb.isKinematic = false;
		isGrabbed = false;
	}
}
