/*
 * Lets a press turn on a water feedback object for five seconds, but only while the animator's
 * base layer is in the tropcoule state.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TouchWater : MonoBehaviour, ICustomPointerDownEvent
{
    private float maxActiveTime = 5;

    public Animator waterAnimator;
    public GameObject waterFeedback;
    
    //Private variables
    internal bool waterActivated;
    private float timeUntilDeactivation;
    
    private void Start()
    {
        waterFeedback.SetActive(false);
    }

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        // Presses while already active are ignored, so they never extend the five-second window.
        if (waterActivated == false)
        {
            bool dragonIsFlying = waterAnimator.GetCurrentAnimatorStateInfo(0).IsName("tropcoule");
            if (dragonIsFlying)
            {
                waterActivated = true;
                timeUntilDeactivation = maxActiveTime;
            }
        }
    }

    private void Update()
    {
        timeUntilDeactivation -= Time.deltaTime;
        if (timeUntilDeactivation <= 0)
        {
            waterActivated = false;
        }
        
        // The feedback object only changes when its state differs from waterActivated.
        if (waterFeedback.activeSelf != waterActivated)
        {
            waterFeedback.SetActive(waterActivated);
        }
    }
}
