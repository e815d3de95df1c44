/*
 * Every frame, copies alphaThreshold to the Image, so raycasts ignore pixels whose alpha is below
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetAlphaTestMinimum : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float alphaThreshold = 0.5f;

    void Update()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = alphaThreshold;
    }
}
