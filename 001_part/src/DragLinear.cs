/*
 * Drags an object along the LinearRange on linearRangeObj and tilts it by the pointer. While the
 * object is grabbed, OnUpdateGrab sets its position, derives velocity from the frame's movement
 * and sets the tilt directly. After release, FixedUpdate slides the object on with decaying
 * velocity, and Update springs the tilt back to zero. Both paths share isGrabbed, velocity and
 * springState.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragLinear : MonoBehaviour, ICustomPointerGrabEvent, ICustomPointerGrabEventSettings {
  public GameObject linearRangeObj;
  internal bool isGrabbed = false;
  /// <summary>
  /// Linear distance from the object to the grab point, kept so the object does not jump to the
  /// pointer.
  /// </summary>
  private float offset;
  private float normalOffset;
  internal float velocity = 0;
  private ImplicitSpringBodyState springState;

  [Header("Settings for init drag")]
  private float stiffness = 300;

  private float damping = 10;
  private float overshootMultiplier = 0.1f;
  private float maxMouseAngle = 30;
  private float minOffsetForRotation = 2;

  [Header("Settings for when released")]
  public bool clampMin = true;

  public bool clampMax = false;
  private float drag = 10;
  public bool grabEnabled { get; } = true;
  public bool grabOnPressed { get; } = true;

  private void OnDisable() {
    velocity = 0;
    isGrabbed = false;
  }

  /// <summary>
  /// After release, velocity decays by exp(-deltaTime*drag) each step; a 0.02 s step with drag 10
  /// multiplies it by about 0.82.
  /// </summary>
  private void FixedUpdate() {
    if (isGrabbed) {
      return;
    }

    // Physics
    velocity *= Mathf.Exp(-Time.deltaTime * drag);

    // Integrate position along projected direction
    var linearRange = linearRangeObj.GetComponent<LinearRange>();
    var pos = linearRange.WorldToLinearPos(transform.position);
    pos += velocity * Time.deltaTime;
    // At a clamped end, only velocity pointing back into the range survives.
    pos = Clamp(pos, out var touchMin, out var touchMax);

    if (touchMin) {
      velocity = Mathf.Max(0, velocity);
    }

    if (touchMax) {
      velocity = Mathf.Min(0, velocity);
    }

    // Update transform
    transform.position = linearRange.LinearToWorldPos(pos);
  }

  private void Update() {
    if (!isGrabbed) {
      springState = ImplicitSpring.spring_damper_implicit(
        springState.x,
        springState.v,
        0,
        0,
        stiffness,
        damping,
        Time.deltaTime,
        0.00001f);
    }

    transform.localRotation = Quaternion.Euler(0, 0, springState.x);
  }

  public void OnStartGrab(InputHandle handle) {
    var linearRange = linearRangeObj.GetComponent<LinearRange>();
    var mousePos = handle.position;
    var localMousePos = linearRange.WorldToLocalPos(mousePos);
    var mouseX = localMousePos.x;
    var mouseY = localMousePos.y;
    var currPos = linearRange.WorldToLinearPos(transform.position);

    isGrabbed = true;
    offset = mouseX - currPos;
    normalOffset = mouseY;
  }

  public void OnUpdateGrab(InputHandle handle) {
    var linearRange = linearRangeObj.GetComponent<LinearRange>();

    var mousePos = handle.position;
    var localMousePos = linearRange.WorldToLocalPos(mousePos);
    var mouseX = localMousePos.x;
    var mouseY = localMousePos.y;
    var currPos = linearRange.WorldToLinearPos(transform.position);

    var pos = Clamp(mouseX - offset);

    // A zero deltaTime yields 0 instead of dividing by zero.
    velocity = Time.deltaTime > 0 ? (pos - currPos) / Time.deltaTime : 0;
    transform.position = linearRange.LinearToWorldPos(pos);

    // The horizontal leg is at least 2, so a grab near the origin can't make the angle swing
    // wildly.
    var offsetForRotation = Mathf.Max(offset, minOffsetForRotation);
    var localCurrClampedPos =
      new Vector2(offsetForRotation, mouseY - normalOffset);
    var mouseAngle = Mathf.Atan2(localCurrClampedPos.y, localCurrClampedPos.x) *
                     Mathf.Rad2Deg;
    var absMouseAngle = Mathf.Abs(mouseAngle);

    // I make the knife go past its max rotation (trigonometry doesn't wrap
    // around 360 without this)
    var clampedMouseAngle = Mathf.Min(absMouseAngle, maxMouseAngle);
    // Beyond maxMouseAngle only a tenth of the excess is added: 50° gives 30 + 20 × 0.1 = 32°,
    // with the raw angle's sign.
    var overshoot = Mathf.Max(absMouseAngle - maxMouseAngle, 0);

    springState.x = Mathf.Sign(mouseAngle) *
                    (clampedMouseAngle + overshoot * overshootMultiplier);
    springState.v = 0;
  }

  private float Clamp(float pos) {
    return Clamp(pos, out var t1, out var t2);
  }

  private float Clamp(float pos, out bool touchMin, out bool touchMax) {
    var linearRangeLimits = linearRangeObj.GetComponent<LinearRangeLimits>();

    if (clampMin) {
      pos = Mathf.Max(pos, linearRangeLimits.min);
      touchMin = pos <= linearRangeLimits.min;
    } else {
      touchMin = false;
    }

    if (clampMax) {
      pos = Mathf.Min(pos, linearRangeLimits.max);
      touchMax = pos >= linearRangeLimits.max;
    } else {
      touchMax = false;
    }

    return pos;
  }

  public void OnEndGrab(InputHandle handle) {
    isGrabbed = false;
  }
}
