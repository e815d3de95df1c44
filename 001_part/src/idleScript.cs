using UnityEngine;

/// <summary>
/// After the current scene is idle (because the game had no input anymore, because the player stepped away) for the time specified, immediately restart.
/// </summary>
public class idleScript : MonoBehaviour
{
    /// <summary>
    /// Large initial value keeps idle detection from firing before Start sets the real time.
    /// </summary>
    private float lastIdleBreak = 100000000000f;
    private float thresholdWhenStartIdleScene = 60;

    void Start()
    {
        var time = Time.time;
        lastIdleBreak = time;
    }

    void Update()
    {
        var time = Time.time;
        CheckIdle(time);
    }

    void CheckIdle(float time)
    {
        if (Input.anyKeyDown)
        {
            lastIdleBreak = time;
            return;
        }
        
        // After 60 seconds without a key press, the scene at build index 1 is requested again each
        // frame until the load begins.
        if (time - lastIdleBreak > thresholdWhenStartIdleScene)
        {
            GameSceneManager.instance.LoadScene(SceneUtils.NameFromBuildIndex(1));
        }
    }
}
