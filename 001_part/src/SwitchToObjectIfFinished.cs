/*
 * Swaps this object for targetObject once the director's timeline has reached its end, or once the
 * IntroSkipState on this object reports a skip.
 */
using UnityEngine;
using UnityEngine.Playables;


public class SwitchToObjectIfFinished : MonoBehaviour
{
    public PlayableDirector director;
    public GameObject targetObject;

    private void Start()
    {
        Update();
    }

    private void Update()
    {
        if (director.time >= director.duration || GetComponent<IntroSkipState>().introSkipped)
        {
            gameObject.SetActive(false);
            targetObject.SetActive(true);
        }
    }
}
