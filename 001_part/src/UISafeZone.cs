/*
 * Every frame, and also in edit mode, fits this RectTransform to the screen safe area while
 * keeping at least 60 canvas units of padding on each side. The rectangle is computed in pixels
 * and then divided by the parent canvas scale factor to give offsets.
 */
using UnityEngine;

[ExecuteAlways]
public class UISafeZone : MonoBehaviour
{
    const float PAD = 60f;

    float minPaddingLeft = PAD;

    float minPaddingRight = PAD;

    float minPaddingBottom = PAD;

    float minPaddingTop = PAD;

    void OnEnable()
    {
        DoThis();
    }

    void Update()
    {
        DoThis();
    }

    void DoThis()
    {
        Rect safeArea = Screen.safeArea;

        var canvas = GetComponentInParent<Canvas>();

        var scale = canvas.scaleFactor;
        
        // With a scale of 2, each edge stays at least 120 pixels from the screen border.
        safeArea.xMin = Mathf.Max(safeArea.xMin, minPaddingLeft * scale);
        safeArea.xMax = Mathf.Min(safeArea.xMax, Screen.width - minPaddingRight * scale);

        safeArea.yMin = Mathf.Max(safeArea.yMin, minPaddingBottom * scale);
        safeArea.yMax = Mathf.Min(safeArea.yMax, Screen.height - minPaddingTop * scale);

        RectTransform rt = transform as RectTransform;
        rt.offsetMin = new Vector2(safeArea.xMin, safeArea.yMin) / scale;
        rt.offsetMax = new Vector2(-(Screen.width - safeArea.xMax), -(Screen.height - safeArea.yMax)) / scale;
    }
}
