/*
 * Simulates grating a carrot on a grater surface. Each frame it maps the carrot's working end into
 * the grater's local space. It normalises x between the grater's min and max, and y across a width
 * that goes from widthBottom to widthTop along x, and uses both to enter or leave a Touching
 * state. While touching and grabbed, the carrot is moved so its end sits on the surface, and
 * strokes toward negative local x shrink fill, which pulls the end point back along the carrot. It
 * also eases Grater.overlap for the grater sprite's shake.
 */
using UnityEngine;

/// <summary>
/// Running before default-order scripts lets Grater and GraterCarotteState read this frame's
/// overlap and fill.
/// </summary>
[DefaultExecutionOrder(-1)]
public class GrateCarrot : MonoBehaviour
{
    public enum TouchState
    {
        NotTouching,
        Touching
    }

    public GameObject grateSurface;

    [Range(0.0f, 1.0f)]
    public float fill = 1.0f;
    public float length = 10.0f;
    public float grateSpeed = 5.0f;

    public float velocityAlongSurface { get; private set; }

    public float smoothVelocityAlongSurface { get; private set; }

    Vector3 prevPos;
    Vector2 velocity;

    public FSM<TouchState> fsm;
    
    void Update()
    {
        var carrotGrab = GetComponent<CarotteGrab>();
        var grater = grateSurface.GetComponent<Grater>();

        var worldEnd = transform.TransformPoint(GetEndPointLocal());
        
        var grateLocalPos = grateSurface.transform.InverseTransformPoint(worldEnd);

        var localY = grateLocalPos.y;
        var localX01 = MathUtils.InverseLerpUnclamped(grater.min, grater.max, grateLocalPos.x);
        var localWidth = Mathf.Lerp(grater.widthBottom, grater.widthTop, localX01);
        // Local y runs from -width/2 at the top edge to +width/2 at the bottom, so localY01 is 0
        // on the top edge and 1 on the bottom edge.
        float localYTop = -localWidth / 2.0f;
        float localYBottom = localWidth / 2.0f;

        var localY01 = MathUtils.InverseLerpUnclamped(localYTop, localYBottom, localY);

        bool yContained = localY01 >= 0.0f && localY01 <= 1.0f;
        bool xContained = localX01 >= 0.0f && localX01 <= 1.0f;

        switch (fsm.currentState)
        {
            case TouchState.NotTouching:
                // Contact starts only while the carrot is held and its end is inside both ranges.
                if (carrotGrab.isGrabbed && yContained && xContained)
                {
                    fsm.SetTarget(TouchState.Touching);
                }

                grater.overlap = Mathf.MoveTowards(grater.overlap, 0, Time.deltaTime * 10.0f);
                break;
            case TouchState.Touching:
                if (!carrotGrab.isGrabbed)
                {
                    var rb = GetComponent<Rigidbody2D>();
                    var vel = grateSurface.transform.InverseTransformDirection(rb.velocity);
                    // On release the carrot is pushed off the surface: local y speed becomes
                    // positive, at least 2 or 20% of its size if that is larger, and the sliding
                    // speed keeps 20%.
                    vel.y = Mathf.Max(2.0f, Mathf.Abs(vel.y) * 0.2f);
                    vel.x *= 0.2f;
                    rb.velocity = grateSurface.transform.TransformDirection(vel);
                    fsm.SetTarget(TouchState.NotTouching);
                }
                else if (localY01 > 1.0f)
                {
                    fsm.SetTarget(TouchState.NotTouching);
                }
                else
                {
                    // velocity is last frame's measured speed, so it includes this snapping as
                    // well as the player's drag.
                    var localVel = grateSurface.transform.InverseTransformDirection(velocity);
                    velocityAlongSurface = localVel.x;
                    var newLocalPos = grateLocalPos;
                    if (!xContained)
                    {
                        newLocalPos.x = Mathf.Clamp(newLocalPos.x, grater.min, grater.max);
                    }

                    // x is clamped only when it is outside the strip, and y is kept from passing
                    // the top edge; the carrot is then moved by the difference so that its end
                    // lands on that point.
                    newLocalPos.y = Mathf.Max(newLocalPos.y, localYTop);
                    
                    var targetGratePos = grateSurface.transform.TransformPoint(newLocalPos);

                    var offset = targetGratePos - worldEnd;
                    DebugExtension.DebugPoint(targetGratePos, Color.green, 1);

                    transform.position += offset;

                    float direction = 1.0f * 1;

                    if (velocityAlongSurface < 0)
                    {
                        // Speed 0 gives no grating and speed 5 or more gives the full rate: at
                        // -2.5 the coefficient is 0.5, so with grateSpeed 5 fill falls by 2.5 per
                        // second.
                        var areaCoefficient = Mathf.InverseLerp(0.0f, 5.0f, Mathf.Abs(velocityAlongSurface));
                        var deltaFill = direction * areaCoefficient * grateSpeed;
                        fill -= deltaFill * Time.deltaTime;
                        fill = Mathf.Clamp01(fill);

                        if (fill < 1f)
                        {
                            FindObjectOfType<TaskMessageSequence>().FinishTask(0);
                        }
                    }
                }
                
                // Eases overlap at 10 per second toward the end's distance from the bottom edge.
                grater.overlap = Mathf.MoveTowards(grater.overlap, (localYBottom - localY), Time.deltaTime * 10.0f);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        DebugExtension.DebugPoint(worldEnd, Color.blue, 1);

        if (fsm.UpdateAndChange(out var previousState, out var nextState))
        {
            if (previousState == TouchState.Touching)
            {
                // Stroke speeds are zeroed on leaving contact so the smoothed value stops
                // reporting a stroke.
                velocityAlongSurface = 0.0f;
                smoothVelocityAlongSurface = 0;
            }
        }
        smoothVelocityAlongSurface = Mathf.Lerp(smoothVelocityAlongSurface, velocityAlongSurface, Time.deltaTime * 5);

        // The guard gives zero velocity when delta time is zero, as while paused.
        velocity = Time.deltaTime > 0.0f ? (Vector2)(transform.position - prevPos) / Time.deltaTime : Vector2.zero;

        prevPos = transform.position;
    }

    public Vector3 GetEndPointLocal()
    {
        // fill 1 puts the end at +length/2 and fill 0 stops it at -0.4 times length, so with
        // length 10 the end moves from 5 to -4 and never reaches the far tip.
        var endLocalPos = Mathf.Lerp(0.1f, 1f, fill);
        return new Vector3(length * (endLocalPos - 0.5f), 0, 0);
    }
}
