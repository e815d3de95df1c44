using UnityEngine;

/// <summary>
/// Shows a field read-only in the inspector; nothing at run time.
/// </summary>
public class ReadOnlyPropertyAttribute : PropertyAttribute {
}
