using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// InputHandle representing a finger or a mouse click.
/// </summary>
[DefaultExecutionOrder(-1000000)]
public class InputHandle : MonoBehaviour
{
    /// <summary>
    /// Shared by every handle and cleared before and after each use, so it holds no results between
    /// calls.
    /// </summary>
    static List<RaycastResult> results = new List<RaycastResult>();

    /// <summary>
    /// -1 marks the mouse handle; any other value is matched against Touch.fingerId. Only the mouse
    /// handle survives release, the rest are destroyed.
    /// </summary>
    public int inputId = -2;

    /// <summary>
    /// Position of the InputHandle in world space.
    /// </summary>
    public Vector3 position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    /// <summary>
    /// Global velocity of the handle, in meters per seconds, the larger of the last two frames.
    /// </summary>
    public Vector3 velocity
    {
        get
        {
            // Taking the larger of two frames keeps a release from reporting near-zero speed when
            // the last frame barely moved.
            return currVelocity.sqrMagnitude > prevVelocity.sqrMagnitude ? currVelocity : prevVelocity;
        }
    }

    /// <summary>
    /// Offset of the input handle since last frame.
    /// </summary>
    public Vector3 offsetSinceLastFrame
    {
        get
        {
            return position - lastPosition;
        }
    }

    /// <summary>
    /// Position of the handle in the previous frame.
    /// </summary>
    public Vector3 lastPosition;

    Vector3 currVelocity;
    Vector3 prevVelocity;

    /// <summary>
    /// If true, then click events will not be called once when input is released.
    /// </summary>
    bool ignoreNextClickEvent = false;

    /// <summary>
    /// Position when IsDown was true.
    /// </summary>
    public Vector3 pointerDownPos { get; private set; }

    /// <summary>
    /// Is the pointer currently pressed?
    /// </summary>
    public bool IsPointerPressed { get; internal set; }

    /// <summary>
    /// Is the pointer currently down?
    /// </summary>
    public bool IsPointerDown { get { return IsPointerPressed && !lastPointerPressed; } }

    /// <summary>
    /// Is the pointer currently up?
    /// </summary>
    public bool IsPointerUp { get { return !IsPointerPressed && lastPointerPressed; } }

    /// <summary>
    /// Screen position of the input represented by this handle.
    /// </summary>
    public Vector2 inputPosition { get; private set; }

    /// <summary>
    /// Screen position of the last down event (Do not use for UI Events).
    /// </summary>
    public Vector2 inputDownPosition { get; private set; }

    /// <summary>
    /// Unscaled time in seconds at which the input was last pressed down.
    /// </summary>
    public float pointerDownTime { get; private set; }

    /// <summary>
    /// Get the amount of unscaled time (in seconds) passed since pointerDownTime
    /// </summary>
    public float timeSincePointerDown
    {
        get
        {
            return Time.unscaledTime - pointerDownTime;
        }
    }

    public GameObject currentPointerObj;
    public GameObject lastPointerObj;
    public GameObject pointerDownObj;
    public GameObject grabbedObj;

    /// <summary>
    /// Last frame value of IsDown.
    /// </summary>
    internal bool lastPointerPressed;

    /// <summary>
    /// Mouse input ray (Unused for touchscreen inputs)
    /// </summary>
    Ray mouseRay;

    /// <summary>
    /// Did this handle go through at least one update loop?
    /// </summary>
    internal bool firstUpdateExecuted = false;

    /// <summary>
    /// Was this handle uncooperatively released by another handle?
    /// </summary>
    internal bool forceReleased = false;

    Touch t;

    private void OnDrawGizmosSelected()
    {
        if (IsPointerPressed)
            Gizmos.color = Color.green;
        else
            Gizmos.color = Color.yellow;

        DrawPoint(transform.position);

        if (currentPointerObj)
        {
            Gizmos.color = Color.blue;
            DrawPoint(currentPointerObj.transform.position);
        }

        if (grabbedObj)
        {
            Gizmos.color = Color.green;
            DrawPoint(grabbedObj.transform.position);
        }

        if (pointerDownObj)
        {
            Gizmos.color = Color.cyan;
            DrawPoint(pointerDownObj.transform.position);
        }

        Gizmos.color = Color.white * 0.9f;
        Gizmos.DrawLine(mouseRay.origin, position);
    }

    void DrawPoint(Vector3 pos)
    {
        float size = 0.1f;
        Gizmos.DrawRay(pos + Vector3.up * size * 0.5f, -Vector3.up * size);
        Gizmos.DrawRay(pos + Vector3.right * size * 0.5f, -Vector3.right * size);
        Gizmos.DrawRay(pos + Vector3.forward * size * 0.5f, -Vector3.forward * size);
    }

    internal void Update()
    {
        UpdatePressed();

        // A forced release lasts until the physical pointer is actually lifted, so holding on does
        // not re-press the handle.
        if (forceReleased)
        {
            if (!IsPointerPressed)
                forceReleased = false;
        }

        // Have to check for the forceReleased to correctly initialize pointerDownObj in next frame.
        if (forceReleased)
        {
            IsPointerPressed = false;
        }

        // Read before the ray is built, because the ray, hover target and world position all
        // derive from this screen point.
        inputPosition = GetScreenPosition();

        var cam = TouchInputManager.instance.cam;

        GameObject target = null;

        if (cam)
        {
            mouseRay = cam.ScreenPointToRay(inputPosition);

            var overUI = inputPosition;
            // Clickable UI takes priority, so a control drawn over a scene object wins the hover.
            var pointerOver = PointerUtils.GetClickableUIElementAtScreenPos(overUI);

            if (pointerOver)
                target = pointerOver;
            else
                target = TouchInputManager.instance.Raycast(mouseRay);
        }

        // On the release frame the position is frozen, so velocity and offset keep the values from
        // the last pressed frame.
        if (!IsPointerUp)
        {
            // If the ray misses the plane, enter is left at 0 and the point falls back to the ray
            // origin.
            TouchInputManager.inputPlane.Raycast(mouseRay, out float enter);

            lastPosition = position;
            position = mouseRay.GetPoint(enter);

            // On the first update there is no real previous position, so the offset and velocity
            // start at zero instead of jumping from the origin.
            if (!firstUpdateExecuted)
            {
                lastPosition = position;
            }

            firstUpdateExecuted = true;

            prevVelocity = currVelocity;

            // A zero deltaTime, as when paused, keeps the previous velocity and avoids dividing by
            // zero.
            if (Time.deltaTime > 0)
                currVelocity = (position - lastPosition) / Time.deltaTime;
        }

        // Out is sent before over, so listeners see the old target left before the new one is
        // entered.
        if (target != currentPointerObj)
        {
            lastPointerObj = currentPointerObj;

            currentPointerObj = target;

            if (lastPointerObj)
                TouchInputManager.SendPointerOutEvent(lastPointerObj, this);

            if (currentPointerObj)
                TouchInputManager.SendPointerOverEvent(currentPointerObj, this);
        }

        // IsPointerDown and IsPointerPressed are both true on the press frame, so down, start grab
        // and the first pressed and update grab events all fire in the same frame.
        if (IsPointerDown)
        {
            pointerDownObj = currentPointerObj;
            pointerDownPos = position;
            inputDownPosition = inputPosition;
            pointerDownTime = Time.unscaledTime;

            TouchInputManager.SendPointerDownEvent(currentPointerObj, this);

            // A grab started earlier is kept; a new press does not replace it.
            if (!grabbedObj)
            {
                if (TouchInputManager.IsGrabbable(currentPointerObj))
                    grabbedObj = currentPointerObj;

                if (grabbedObj)
                    TouchInputManager.SendStartGrabEvent(grabbedObj, this);
            }
        }

        if (IsPointerPressed)
        {
            // This passes target, which may be null when no camera is set, while the other events
            // pass currentPointerObj.
            TouchInputManager.SendPointerPressedEvent(target, this);

            if (!TouchInputManager.instance.ignorePressedGrab && !grabbedObj && TouchInputManager.IsGrabbable(currentPointerObj) && TouchInputManager.DoGrabOnPressed(currentPointerObj))
            {
                grabbedObj = currentPointerObj;
                TouchInputManager.SendStartGrabEvent(grabbedObj, this);
            }

            if (grabbedObj)
            {
                TouchInputManager.SendUpdateGrabEvent(grabbedObj, this);
            }
        }

        if (IsPointerUp)
        {
            TouchInputManager.SendPointerUpEvent(currentPointerObj, this);

            // A click needs the release over the same object as the press; null to null also
            // counts as a match.
            if (pointerDownObj == currentPointerObj && !ignoreNextClickEvent)
            {
                TouchInputManager.SendPointerClickEvent(currentPointerObj, this);
            }

            if (grabbedObj)
            {
                TouchInputManager.SendEndGrabEvent(grabbedObj, this);
            }

            // Cleared even with no grab so the next press starts without one.
            grabbedObj = null;

            if (ignoreNextClickEvent)
            {
                ignoreNextClickEvent = false;
            }
        }

        // Handle destruction
        if (!IsPointerPressed && inputId != -1)
        {
            TouchInputManager.instance.DestroyInput(this);
        }
    }

    /// <summary>
    /// Release an InputHandle uncooperatively.
    /// </summary>
    public void Release()
    {
        forceReleased = true;
    }

    /// <summary>
    /// Stores the matching touch in t as it searches.
    /// </summary>
    Vector2 GetScreenPosition()
    {
        // Find the touch matching this handle's finger id.
        for (int i = 0; i < Input.touchCount; i++)
        {
            t = Input.GetTouch(i);

            if (t.fingerId == inputId)
            {
                return t.position;
            }
        }

        // Mouse id...
        if (inputId == -1 && Input.touchCount == 0)
        {
            return Input.mousePosition;
        }

        // If touch id (number)  could not be found... Return last input position.
        // This could happen when pressed and released during the same frame.
        return inputPosition;
    }

    void UpdatePressed()
    {
        // Must run first so IsPointerDown and IsPointerUp compare against the previous frame.
        lastPointerPressed = IsPointerPressed;

        // Mouse input
        if (inputId == -1)
        {
            IsPointerPressed = Input.GetMouseButton(0);
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).fingerId == inputId)
            {
                IsPointerPressed = true;
                return;
            }
        }

        IsPointerPressed = false;
    }

    public override string ToString()
    {
        return $"Input {inputId}";
    }

    /// <summary>
    /// Check if pointer is over Unity UI (uses EventSystem)
    /// </summary>
    public bool IsOverUI()
    {
        // Any raycast hit counts here, clickable or not, unlike PointerUtils.
        PointerEventData pe = new PointerEventData(EventSystem.current);
        pe.position = GetScreenPosition();
        results.Clear();

        EventSystem.current.RaycastAll(pe, results);

        bool over = false;

        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].gameObject != null)
            {
                over = true;
                break;
            }
        }

        results.Clear();

        return over;
    }

    /// <summary>
    /// Cancel click event emitted by this handle when released.
    /// </summary>
    public void CancelClick()
    {
        ignoreNextClickEvent = true;
    }
}
