/*
 * Resolves a screen DPI into the shared dpi field each frame, falling back to defaultDpi when
 * Unity reports none. In the editor, overrideDpi can replace that value. The component runs in
 * edit mode and before default-order scripts, so their reads see the value set this frame.
 */
using UnityEngine;

[ExecuteAlways]
[DefaultExecutionOrder(-1000)]
public class DpiManager : MonoBehaviour
{
    public static DpiManager Instance;
    
    public float defaultDpi = 92;
    public bool overrideDpiEnabled;
    public float overrideDpi = 109;
    
    private bool requireDpiUpdate = true;

    private float unityDpi;
    internal float dpi;

    private void OnEnable()
    {
        Instance = this;
    }

    void Update()
    {
        // Outside the editor the screen DPI is read once, on the first Update; in the editor it is
        // re-read every frame.
        if (requireDpiUpdate || Application.isEditor)
        {
            unityDpi = Screen.dpi;
            if (unityDpi <= 0)//dpi is 0 until we move the window is some case in windows
            {
                unityDpi = defaultDpi;
            }
            
            requireDpiUpdate = false;
        }

        if (Application.isEditor && overrideDpiEnabled)
        {
            dpi = overrideDpi;
        }
        else
        {
            dpi = unityDpi;
        }
    }
}
