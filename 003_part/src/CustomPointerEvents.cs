/*
 * Declares pointer callback contracts that each take an InputHandle, plus a grab contract with
 * start, update and end calls and a settings contract; every interface but IClickable extends
 * IEventSystemHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IClickable
{
    /// <summary>
    /// A MonoBehaviour already has a public enabled property, so it meets this member with no extra
    /// code.
    /// </summary>
    bool enabled { get; }
}

/// <summary>
/// Extending IEventSystemHandler lets Unity's ExecuteEvents find and call components that implement
/// it.
/// </summary>
public interface ICustomPointerOverEvent : IEventSystemHandler
{
    void OnPointerOver(InputHandle handle);
}

public interface ICustomPointerOutEvent : IEventSystemHandler
{
    void OnPointerOut(InputHandle handle);
}

public interface ICustomPointerPressEvent : IEventSystemHandler
{
    void OnPointerPressed(InputHandle handle);
}

public interface ICustomPointerUpEvent : IEventSystemHandler
{
    void OnPointerUp(InputHandle handle);
}

public interface ICustomPointerDownEvent : IEventSystemHandler
{
    void OnPointerDown(InputHandle handle);
}

public interface ICustomPointerClickEvent : IEventSystemHandler
{
    void OnPointerClicked(InputHandle handle);
}

// grab event

public interface ICustomPointerGrabEventSettings : IEventSystemHandler
{
    bool grabOnPressed { get; }
}

public interface ICustomPointerGrabEvent : IEventSystemHandler
{
    void OnStartGrab(InputHandle handle);
    void OnUpdateGrab(InputHandle handle);
    void OnEndGrab(InputHandle handle);
    /// <summary>
    /// A disabled receiver is not grabbed; once grabbed it still gets update and end.
    /// </summary>
    bool grabEnabled { get; }
}
