using UnityEngine;
using UnityEngine.Playables;
/// <summary>
/// Once the final food is finished and the donation part is done, enables the targetObj and plays the associated playable director.
/// </summary>
[DefaultExecutionOrder(-1)]
public class EnableObjectAfterDonate : MonoBehaviour
{
    public GameObject foodToFinish; 
    public GameObject targetObj;
    void Start()
    {
        targetObj.SetActive(false);
    }

    /// <summary>
    /// Polled every frame, so the target appears on the first frame both the food is finished and
    /// the donation step counts as shown; once active, it is never re-triggered.
    /// </summary>
    void Update()
    {
        // Only show restart buttons after donation if the donate button was actually shown
        // This skips the donation part if it hasn't been possible yet to donate:
        bool wasDonateShown = !PlatformConfig.instance.isDonatePossible
            || PersistentData.HasSeenWinScreenDonationScreen
            || PersistentData.HasDonated;

        // Both conditions must hold, so finishing the food alone never shows the restart objects
        // while an unseen donation prompt is still pending.
        bool isGameFinished = foodToFinish.GetComponent<FinishState>().isFinished
            && wasDonateShown;

        if (!targetObj.activeSelf && isGameFinished)
        {
            targetObj.SetActive(true);
            PlayableDirector director = targetObj.GetComponent<PlayableDirector>();
            director.Play();
            // The flag lives on the session state, so a revisit within the same run snaps the
            // timeline to its end instead of replaying the animation.
            if (!GameState.instance.endSceneRestartObjectsDisplayed) // First time visit
            {
                GameState.instance.endSceneRestartObjectsDisplayed = true; // remember to never do the animation again (until game is exited)
            }
            else // Revisit
            {
                // Jump to end
                director.time = director.duration;
            }
        }
    }
}
