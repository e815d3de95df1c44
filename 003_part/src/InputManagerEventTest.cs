/*
 * Logs each TouchInputManager pointer and grab event to the Unity console while the component is
 * enabled, printing the target object and the InputHandle, whose ToString gives "Input" plus its
 * id. Handlers are attached in OnEnable and detached in OnDisable, so logging follows the
 * component's enabled state. The two public flags only silence the pressed and grab-update logs;
 * those events are still received.
 */
using UnityEngine;

/// <summary>
/// Example of input events.
/// </summary>
public class InputManagerEventTest : MonoBehaviour
{
    /// <summary>
    /// When false, OnPointerPressed events are received and dropped without logging;
    /// showGrabUpdateEvent does the same for OnUpdateGrab.
    /// </summary>
    public bool showPressedEvent;
    public bool showGrabUpdateEvent;

    void OnEnable()
    {
        TouchInputManager.OnStartGrab += InputManager_OnStartGrab;
        TouchInputManager.OnUpdateGrab += InputManager_OnUpdateGrab;
        TouchInputManager.OnEndGrab += InputManager_OnEndGrab;
        TouchInputManager.OnPointerClick += InputManager_OnPointerClick;
        TouchInputManager.OnPointerDown += InputManager_OnPointerDown;
        TouchInputManager.OnPointerUp += InputManager_OnPointerUp;
        TouchInputManager.OnPointerOver += InputManager_OnPointerOver;
        TouchInputManager.OnPointerOut += InputManager_OnPointerOut;
        TouchInputManager.OnPointerPressed += InputManager_OnPointerPressed;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable; the events are static, so without this they
    /// would keep calling into this component after it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        TouchInputManager.OnStartGrab -= InputManager_OnStartGrab;
        TouchInputManager.OnUpdateGrab -= InputManager_OnUpdateGrab;
        TouchInputManager.OnEndGrab -= InputManager_OnEndGrab;
        TouchInputManager.OnPointerClick -= InputManager_OnPointerClick;
        TouchInputManager.OnPointerDown -= InputManager_OnPointerDown;
        TouchInputManager.OnPointerUp -= InputManager_OnPointerUp;
        TouchInputManager.OnPointerOver -= InputManager_OnPointerOver;
        TouchInputManager.OnPointerOut -= InputManager_OnPointerOut;
        TouchInputManager.OnPointerPressed -= InputManager_OnPointerPressed;
    }

    private void InputManager_OnStartGrab(GameObject arg1, InputHandle arg2)
    {
        // The object argument may be null or a destroyed Unity object; the implicit bool check
        // covers both and prints "(none)" instead of reading name.
        Debug.LogFormat("InputManager_OnStartGrab {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnUpdateGrab(GameObject arg1, InputHandle arg2)
    {
        if (!showGrabUpdateEvent)
            return;

        Debug.LogFormat("InputManager_OnUpdateGrab {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnEndGrab(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnEndGrab {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerClick(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnPointerClick {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerDown(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnPointerDown {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerUp(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnPointerUp {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerOver(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnPointerOver {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerOut(GameObject arg1, InputHandle arg2)
    {
        Debug.LogFormat("InputManager_OnPointerOut {0} {1}", arg1 ? arg1.name : "(none)", arg2);
    }

    private void InputManager_OnPointerPressed(GameObject arg1, InputHandle arg2)
    {
        if (!showPressedEvent)
            return;

        // Unlike the other handlers, arg1 is passed as is, so a null target formats as an empty
        // string and a live one prints its ToString output rather than its name.
        Debug.LogFormat("InputManager_OnPointerPressed {0} {1}", arg1 , arg2);
    }
}
