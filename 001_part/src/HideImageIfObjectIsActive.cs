/*
 * Each frame, disables this object's Image while the watched object is active and enables it while
 * inactive, writing only on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideImageIfObjectIsActive : MonoBehaviour
{
    // object whose activity hides this image
    public GameObject obj;

    void Update()
    {
        bool shouldBeHidden = !obj.activeSelf;
        var txt = GetComponent<UnityEngine.UI.Image>();
        if (shouldBeHidden != txt.enabled)
        {
            txt.enabled = shouldBeHidden;
        }
    }
}
