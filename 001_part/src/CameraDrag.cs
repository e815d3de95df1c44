using UnityEngine;

/// <summary>
/// On the kitchen background: dragging it pans Camera.main so the background follows the pointer.
/// After release the camera keeps the drag's speed and slows down.
/// </summary>
public class CameraDrag : MonoBehaviour, ICustomPointerGrabEvent
{
    /// <summary>
    /// How fast the camera slows down after a release or a push, per second.
    /// </summary>
    public float drag = 5;

    public bool isGrabbed { get; private set; }

    public bool grabEnabled => enabled;

    Vector3 grabPoint;
    Vector2 velocity;

    public void OnStartGrab(InputHandle handle)
    {
        isGrabbed = true;
        grabPoint = handle.position;
        velocity = Vector2.zero;
    }

    public void OnUpdateGrab(InputHandle handle)
    {
        if (!isGrabbed)
            return;

        // Moving the camera moves the pointer's world position too, so the pan is measured from
        // the world point grabbed, not from the last frame.
        Vector2 pan = grabPoint - handle.position;
        Move(pan);

        // The pointer's world speed stays near zero while the camera follows it, so the speed kept
        // on release is the camera's own.
        if (Time.deltaTime > 0)
            velocity = pan / Time.deltaTime;
    }

    public void OnEndGrab(InputHandle handle)
    {
        isGrabbed = false;
    }

    /// <summary>
    /// Pushes the camera in the force's direction; meant to be called every fixed step.
    /// </summary>
    public void AddForce(Vector2 force)
    {
        if (!enabled)
            return;

        velocity += force * Time.fixedDeltaTime;
    }

    void OnDisable()
    {
        // Switched off, a held grab is dropped (its updates are then ignored) and no speed is kept
        // for later; grabs only start while enabled (grabEnabled).
        isGrabbed = false;
        velocity = Vector2.zero;
    }

    void Update()
    {
        if (isGrabbed)
            return;

        velocity *= Mathf.Exp(-drag * Time.deltaTime);
        Move(velocity * Time.deltaTime);
    }

    void Move(Vector2 offset)
    {
        Camera.main.transform.position += new Vector3(offset.x, offset.y, 0);
    }
}
