/*
 * Shows this TextMeshPro text only while the watched object is inactive, updating enabled only
 * when it differs.
 */
using TMPro;
using UnityEngine;

public class HideTextObjectIsActive : MonoBehaviour
{
    // object whose activity hides this text
    public GameObject obj;

    void Update()
    {
        bool shouldBeHidden = !obj.activeSelf;
        var txt = GetComponent<TextMeshProUGUI>();
        if (shouldBeHidden != txt.enabled)
        {
            txt.enabled = shouldBeHidden;
        }
    }
}
