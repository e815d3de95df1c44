/*
 * A cabbage leaf on a hinge that the player twists by dragging around the hinge pivot. While the
 * leaf is grabbed and alive, FixedUpdate applies a spring-damper torque toward the pointer's angle
 * and publishes it for ChouMoveScript. Twisting more than 30 degrees past the hinge's reference
 * angle kills the leaf. Death removes its joints, disables its collider, plays a sound and keeps
 * pushing and spinning the leaf under heavy gravity. Grabbing is enabled only while the leaf is
 * alive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Leaf : MonoBehaviour, ICustomPointerGrabEvent, ICustomPointerGrabEventSettings
{
    private float breakAngle = 30;
    private float spring = 100.0f;
    private float damping = 10.0f;

    public enum State
    {
        Uninitialized,
        Alive,
        Dead
    }

    public float grabTorque { get; private set; }

    public FSM<State> fsm;

    public bool isGrabbed { get; private set; }

    private float maxTorque = 1000.0f;
    public SoundDefinition releaseSound;
    private float rotationOffset = 0.0f;

    Vector2 currentWorldInputPos;

    private Vector2 rotationPivot;

    /// <summary>
    /// Keyed by the GameObject name, so each leaf's name must match one of these keys.
    /// </summary>
    Dictionary<string, string> animationNames = new Dictionary<string, string>
    {
        { "feuille 01", "chou1 elastique" },
        { "feuille 02", "chou2 elastique" },
        { "feuille 03", "chou3 elastique" },
        { "feuille 04", "chou4 elastique" },
        { "feuille 05", "chou5 elastique" },
        { "feuille 06", "chou6 elastique" }
    };

    void Start()
    {
        // The pivot is taken once, in world space; GetRotation and GetCurrentDir measure against
        // this fixed point even after the leaf moves.
        rotationPivot = transform.TransformPoint(GetComponent<HingeJoint2D>().anchor);
    }

    void Update()
    {
        var col = GetComponent<Collider2D>();
        var animator = GetComponent<Animator>();

        switch (fsm.currentState)
        {
            case State.Uninitialized:
                fsm.SetTarget(State.Alive);
                break;
            case State.Alive:
                var hinge = GetComponent<HingeJoint2D>();
                var angle = hinge.jointAngle - hinge.referenceAngle;
                bool breakNow = angle < -breakAngle || angle > breakAngle;
                if (isGrabbed && breakNow)
                {
                    fsm.SetTarget(State.Dead);
                }

                break;
        }


        if (fsm.UpdateAndChange(out var previousState, out var nextState))
        {
            if (nextState != State.Alive)
            {
                if (nextState == State.Dead)
                {
                    SpringJoint2D sj = GetComponent<SpringJoint2D>();
                    if (sj)
                    {
                        Destroy(sj);
                    }

                    HingeJoint2D hj = GetComponent<HingeJoint2D>();
                    if (hj)
                    {
                        Destroy(hj);
                    }

                    // A leaf that dies while not grabbed, as when ChouMoveScript kills the last
                    // one, gets a kick toward the side it leans to.
                    if (!isGrabbed)
                    {
                        var sign = GetCurrentDir();
                        var rb = GetComponent<Rigidbody2D>();
                        rb.AddTorque(-sign * 400.0f);
                        rb.AddForce(Vector2.right * sign * 100.0f);
                    }
                    
                    AudioSystem.Play(releaseSound, gameObject);
                    col.enabled = false;
                }
            }
        }

              
        // Normalised time 1 while grabbed and 0 otherwise holds the clip on its last or first
        // frame.
        animator.Play(animationNames[animator.gameObject.name], -1, isGrabbed ? 1 : 0);
    }

    void FixedUpdate()
    {
        var rb = GetComponent<Rigidbody2D>();
        grabTorque = 0;
        switch (fsm.currentState)
        {
            case State.Alive:
                // Drag is dropped while the leaf is grabbed so that the spring torque alone moves
                // it.
                rb.drag = isGrabbed ? 0.0f : 8.0f;
                rb.angularDrag = isGrabbed ? 0.0f : 10.0f;
                if (isGrabbed)
                {
                    var target = GetRotation(currentWorldInputPos) + rotationOffset;
                    var delta = Mathf.DeltaAngle(rb.rotation, target);
                    var angVel = -rb.angularVelocity;

                    // Spring-damper torque: 10 degrees off at rest gives 1000, and 15 degrees off
                    // gives 1500, which the next line cuts to 1000 with the sign kept.
                    grabTorque = delta * spring + angVel * damping;
                    grabTorque = Mathf.Min(Mathf.Abs(grabTorque), maxTorque) * Mathf.Sign(grabTorque);
                    rb.AddTorque(grabTorque);
                }
                
                break;
            case State.Dead:
                var sign = GetCurrentDir();
                // Pushes only until sideways speed reaches 10 and spin reaches 150, so the fall
                // speeds up to a cap instead of growing without limit.
                if (Mathf.Abs(rb.velocity.x) < 10)
                {
                    rb.AddForce(sign * Vector2.right * 100);
                }

                if (Mathf.Abs(rb.angularVelocity) < 150)
                {
                    rb.AddTorque(-sign * 20);
                }

                rb.gravityScale = 5.0f;
                rb.drag = 0.0f;
                break;
        }
    }

    public void OnStartGrab(InputHandle handle)
    {
        isGrabbed = true;
        currentWorldInputPos = handle.position;
        var rb = GetComponent<Rigidbody2D>();
        // Offset between the pointer angle and the body's rotation at grab time, so the target
        // starts at the current rotation and the leaf does not jump.
        rotationOffset = Mathf.DeltaAngle(GetRotation(currentWorldInputPos), rb.rotation);
    }

    public void OnUpdateGrab(InputHandle handle)
    {
        currentWorldInputPos = handle.position;
    }

    public void OnEndGrab(InputHandle handle)
    {
        isGrabbed = false;
    }

    public bool grabEnabled => fsm.currentState == State.Alive;
    public bool grabOnPressed { get; set; }

    private float GetCurrentDir()
    {
        var rb = GetComponent<Rigidbody2D>();
        var vecCenter = transform.TransformPoint(Vector2.up);
        // Returns +1 when the leaf's local up point lies right of the pivot and -1 when it lies
        // left.
        return Mathf.Sign(vecCenter.x - rotationPivot.x);
    }

    private float GetRotation(Vector2 pos)
    {
        Vector2 direction = pos - rotationPivot;
        // Pointer angle around the pivot, with straight up as 0, since Atan2 counts from the +x
        // axis.
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90.0f;
    }
}
