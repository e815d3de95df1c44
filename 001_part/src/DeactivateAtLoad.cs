using UnityEngine;

/// <summary>
/// A simple script that deactivates the game object that this script is 
/// attached to immediately after startup. Useful for editor-only objects 
/// such as debug text.
/// </summary>
public class DeactivateAtLoad : MonoBehaviour
{
    /// <summary>
    /// Awake runs before the first rendered frame, so the object never appears.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
