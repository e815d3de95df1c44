using UnityEngine;
using UnityEngine.EventSystems;

// Simple script that triggers and displays the zipper, it does not do much


public class StartZipScript : MonoBehaviour, ICustomPointerDownEvent {
    public GameObject zipObj;

    /// <summary>
    /// Only shows the zipper. The dragging happens in ZipScript.
    /// </summary>
    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle) {
        zipObj.SetActive(true);
    }
}
