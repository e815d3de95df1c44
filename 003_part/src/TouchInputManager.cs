using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one InputHandle per pointer (the mouse, and each finger while it is down) and sends the
/// pointer events to the objects under them.
/// </summary>
// Runs before InputHandle's -1000000; a new finger's handle updates at once, on its first frame.
[DefaultExecutionOrder(-1000001)]
public class TouchInputManager : MonoBehaviour
{
    public static TouchInputManager instance;

    /// <summary>
    /// The z = 0 plane the handles' world positions lie on.
    /// </summary>
    public static Plane inputPlane = new Plane(Vector3.forward, Vector3.zero);

    public static event Action<GameObject, InputHandle> OnPointerOver;
    public static event Action<GameObject, InputHandle> OnPointerOut;
    public static event Action<GameObject, InputHandle> OnPointerDown;
    public static event Action<GameObject, InputHandle> OnPointerUp;
    public static event Action<GameObject, InputHandle> OnPointerClick;
    public static event Action<GameObject, InputHandle> OnPointerPressed;
    public static event Action<GameObject, InputHandle> OnStartGrab;
    public static event Action<GameObject, InputHandle> OnUpdateGrab;
    public static event Action<GameObject, InputHandle> OnEndGrab;

    /// <summary>
    /// The camera rays come from; Camera.main when not set.
    /// </summary>
    public Camera cam;

    /// <summary>
    /// When true, holding a pointer over a grabbable object does not start a grab.
    /// </summary>
    public bool ignorePressedGrab;

    InputHandle mouseHandle;

    /// <summary>
    /// The mouse handle first, then one handle per finger down.
    /// </summary>
    List<InputHandle> handles = new List<InputHandle>();

    /// <summary>
    /// World position of the pointer: the first finger's while one is down, else the mouse's.
    /// </summary>
    public static Vector3 worldPos
    {
        get
        {
            return instance.handles.Count > 1 ? instance.handles[1].position : instance.mouseHandle.position;
        }
    }

    public int inputHandleCount
    {
        get
        {
            return handles.Count;
        }
    }

    void Awake()
    {
        instance = this;

        if (!cam)
            cam = Camera.main;

        mouseHandle = CreateHandle(-1);
    }

    void Start()
    {
        if (!cam)
            cam = Camera.main;
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            int fingerId = Input.GetTouch(i).fingerId;

            if (GetInputHandleByFingerId(fingerId) == null)
                CreateHandle(fingerId).Update();
        }
    }

    InputHandle CreateHandle(int inputId)
    {
        var go = new GameObject("Input " + inputId);
        go.transform.SetParent(transform);

        var handle = go.AddComponent<InputHandle>();
        handle.inputId = inputId;
        handles.Add(handle);

        return handle;
    }

    public InputHandle GetInputHandleByRawId(int i)
    {
        return handles[i];
    }

    /// <summary>
    /// The handle with that inputId (-1 for the mouse), or null when none.
    /// </summary>
    public InputHandle GetInputHandleByFingerId(int fingerId)
    {
        for (int i = 0; i < handles.Count; i++)
        {
            if (handles[i].inputId == fingerId)
                return handles[i];
        }

        return null;
    }

    public void DestroyInput(InputHandle handle)
    {
        handles.Remove(handle);
        Destroy(handle.gameObject);
    }

    /// <summary>
    /// The object under the ray, or the target of its InputRedirect; null when nothing is hit.
    /// </summary>
    public GameObject Raycast(Ray ray)
    {
        var hit = Physics2D.GetRayIntersection(ray);

        if (!hit.collider)
            return null;

        var obj = hit.collider.gameObject;
        var redirect = obj.GetComponent<InputRedirect>();

        return redirect ? redirect.target : obj;
    }

    public static bool IsGrabbable(GameObject obj)
    {
        if (!obj)
            return false;

        foreach (var c in obj.GetComponents<ICustomPointerGrabEvent>())
        {
            if (IsEnabled(c) && c.grabEnabled)
                return true;
        }

        return false;
    }

    public static bool DoGrabOnPressed(GameObject obj)
    {
        var settings = obj.GetComponent<ICustomPointerGrabEventSettings>();

        return settings != null && settings.grabOnPressed;
    }

    public static void SendPointerOverEvent(GameObject obj, InputHandle handle)
    {
        OnPointerOver?.Invoke(obj, handle);
        Send<ICustomPointerOverEvent>(obj, c => c.OnPointerOver(handle));
    }

    public static void SendPointerOutEvent(GameObject obj, InputHandle handle)
    {
        OnPointerOut?.Invoke(obj, handle);
        Send<ICustomPointerOutEvent>(obj, c => c.OnPointerOut(handle));
    }

    public static void SendPointerDownEvent(GameObject obj, InputHandle handle)
    {
        OnPointerDown?.Invoke(obj, handle);
        Send<ICustomPointerDownEvent>(obj, c => c.OnPointerDown(handle));
    }

    public static void SendPointerUpEvent(GameObject obj, InputHandle handle)
    {
        OnPointerUp?.Invoke(obj, handle);
        Send<ICustomPointerUpEvent>(obj, c => c.OnPointerUp(handle));
    }

    public static void SendPointerClickEvent(GameObject obj, InputHandle handle)
    {
        OnPointerClick?.Invoke(obj, handle);
        Send<ICustomPointerClickEvent>(obj, c => c.OnPointerClicked(handle));
    }

    public static void SendPointerPressedEvent(GameObject obj, InputHandle handle)
    {
        OnPointerPressed?.Invoke(obj, handle);
        Send<ICustomPointerPressEvent>(obj, c => c.OnPointerPressed(handle));
    }

    public static void SendStartGrabEvent(GameObject obj, InputHandle handle)
    {
        OnStartGrab?.Invoke(obj, handle);
        Send<ICustomPointerGrabEvent>(obj, c => { if (c.grabEnabled) c.OnStartGrab(handle); });
    }

    public static void SendUpdateGrabEvent(GameObject obj, InputHandle handle)
    {
        OnUpdateGrab?.Invoke(obj, handle);
        Send<ICustomPointerGrabEvent>(obj, c => c.OnUpdateGrab(handle));
    }

    public static void SendEndGrabEvent(GameObject obj, InputHandle handle)
    {
        OnEndGrab?.Invoke(obj, handle);
        Send<ICustomPointerGrabEvent>(obj, c => c.OnEndGrab(handle));
    }

    /// <summary>
    /// Calls call on every enabled component of obj that is a T; nothing when obj is null.
    /// </summary>
    static void Send<T>(GameObject obj, Action<T> call)
    {
        if (!obj)
            return;

        foreach (var c in obj.GetComponents<T>())
        {
            if (IsEnabled(c))
                call(c);
        }
    }

    /// <summary>
    /// A Behaviour counts when enabled; any other component always does.
    /// </summary>
    static bool IsEnabled(object component)
    {
        return !(component is Behaviour behaviour) || behaviour.enabled;
    }
}
