/*
 * A faucet turned by dragging. Pointer down stores the press position and the open state, and
 * while the pointer is held each physics step pulls the body by the pointer's offset from that
 * press point. On release the body gets a torque of force in one direction or the other, depending
 * on whether the faucet was open at press. Every step, a hinge angle past limitAngle decides
 * isOpen, which switches the water collider, animations and sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RobinetteScript : MonoBehaviour, ICustomPointerDownEvent
{
    public float force = 600.0f;
    public float forcePull = 100.0f;
    public GameObject waterColliderObj;
    public Animator waterAnim;
    public Animator waterSplashAnim;
    public WaterSound waterSound;

    private Vector2 lastMousePos;
    public float limitAngle;
    
    public bool isOpen { get; private set; }

    private InputHandle downHandle;
    private bool downWasOpen;

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        lastMousePos = new Vector2(handle.position.x, handle.position.y);
        downHandle = handle;
        downWasOpen = isOpen;
    }

    void FixedUpdate()
    {
        // A finger's handle is destroyed on release, before this runs, so it is tested by reference.
        if ((object)downHandle != null && !downHandle.IsPointerPressed)
        {
            downHandle = null;
            // Open at press gives +force, and closed gives -force.
            GetComponent<Rigidbody2D>().AddTorque((downWasOpen ? 1 : -1) * force);
        }

        if (downHandle)
        {
            var mousePos0 = (Vector2)downHandle.position;
            // lastMousePos is set only on press, so the pull grows with distance from the press
            // point.
            var springDelta = mousePos0 - lastMousePos;

            GetComponent<Rigidbody2D>().AddForce(springDelta * forcePull);
        }

        isOpen = GetComponent<HingeJoint2D>().jointAngle > limitAngle;
        waterColliderObj.SetActive(isOpen);
        waterAnim.SetBool("go_cool", isOpen);
        waterSplashAnim.SetBool("splash", isOpen);
        waterSound.isActive = isOpen;
    }
}
