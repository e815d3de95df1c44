/*
 * Every frame, and also in edit mode, sets the root canvas scale factor from the screen DPI
 * relative to 263 and from the screen height. The factor starts as the DPI ratio. It is stretched
 * only when the height falls outside a band of 1200 to 1536 pixels scaled by that ratio, and it is
 * written to the canvas only when it changes.
 */
using UnityEngine;

[ExecuteAlways]
public class UICanvasScaleOutputMultiplierFromScreenSize : MonoBehaviour
{
    float referenceDpi = 263f;
    
    float maxPixelHeight = 1536f;
    float minPixelHeight = 1200f;
    
    float currMinPixelHeight;
    float currMaxPixelHeight;
    
    float dpiRatio;
    
    float prevScaleFactor = 1f;
    float currentDpi;
    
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
        var c = GetComponent<Canvas>();
        
        if(!c.isRootCanvas)
        {
            return;
        }
        
        currentDpi = DpiManager.Instance.dpi;
        
        dpiRatio = currentDpi / referenceDpi;
        
        currMinPixelHeight = minPixelHeight * dpiRatio;
        currMaxPixelHeight = maxPixelHeight * dpiRatio;
        
        var scaleFactor = dpiRatio;
        
        var pixelHeight = Screen.height;
        
        // At 263 dpi the ratio is 1 and the band is 1200–1536, so a 2048-pixel-high screen gives
        // 2048/1536 ≈ 1.33.
        if(pixelHeight > currMaxPixelHeight)
        {
            scaleFactor *= pixelHeight / currMaxPixelHeight;
        }
        else if(pixelHeight < currMinPixelHeight)
        {
            scaleFactor *= pixelHeight / currMinPixelHeight;
        }
        
        if(scaleFactor != prevScaleFactor)
        {
            scaleFactor = Mathf.Max(0.01f, scaleFactor);
            c.scaleFactor = scaleFactor;
            prevScaleFactor = scaleFactor;
        }
    }
}
