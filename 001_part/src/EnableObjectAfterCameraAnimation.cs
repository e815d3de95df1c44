/*
 * Mirrors the intro's interactionEnabled flag onto the target's active state every frame, calling
 * SetActive only when the two differ.
 */
using UnityEngine;

public class EnableObjectAfterCameraAnimation : MonoBehaviour
{
    public GameObject targetObject;
    public CameraIntroMovement intro;

    // Update is called once per frame
    void Update()
    {
        var wasActive = intro.interactionEnabled;

        if (targetObject.activeSelf != wasActive)
        {
            targetObject.SetActive(wasActive);
        }
    }
}
