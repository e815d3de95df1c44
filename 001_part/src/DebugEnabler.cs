/*
 * Each frame, this times how long a five-finger touch or Right Shift+D stays held, resets the
 * timer on release, and shows the debug menu once either hold passes its threshold.
 */
using UnityEngine;

public class DebugEnabler : MonoBehaviour
{
    float touchActiveTime;
    float keyActiveTime;

    void Update()
    {
        if (Input.touchCount >= 5)
        {
            touchActiveTime += Time.deltaTime;
        }
        else
        {
            touchActiveTime = 0;
        }

        if (Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.D))
        {
            keyActiveTime += Time.deltaTime;
        }
        else
        {
            keyActiveTime = 0;
        }

        bool checkTime = touchActiveTime > 5 || keyActiveTime > 1;
        // In the editor, the first held frame is enough, since adding deltaTime already makes the
        // timer positive.
        if (Application.isEditor)
            checkTime = touchActiveTime > 0 || keyActiveTime > 0;

        if (checkTime)
        {
            DebugMenuState.instance.debugMenu.SetActive(true);
        }
    }
}
