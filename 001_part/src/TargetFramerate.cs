/*
 * Requests 60 frames per second once, when the component starts.
 */
using UnityEngine;

public class TargetFramerate : MonoBehaviour
{
    void Start() 
    {
        Application.targetFrameRate = 60;
    }
}
