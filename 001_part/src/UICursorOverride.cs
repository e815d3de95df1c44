/*
 * Tags an object with a cursor type and exposes its enabled state through IClickable.
 */
using UnityEngine;

public enum CursorType
{
    Normal,
    Pointer,
    Grab,

    Left,
    Right
}

public class UICursorOverride : MonoBehaviour, IClickable
{
    bool IClickable.enabled => this.enabled;

    public CursorType type = CursorType.Normal;

    void Update()
    {
        
    }
}
