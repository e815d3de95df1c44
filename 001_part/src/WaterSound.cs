/*
 * Plays a loop whose volume moves toward 1 while isActive and toward 0 otherwise, at 10 units per
 * second. A start sound plays when isActive turns on and an end sound plays when it turns off. The
 * start sound is cut short once isActive is off.
 */
using UnityEngine;

public class WaterSound : MonoBehaviour
{
    bool wasActive;
    public bool isActive;

    public SoundDefinition startSnd;
    public SoundDefinition loopSnd;
    public SoundDefinition endSnd;

    SoundInstance loopInstance;
    SoundInstance startInstance;

    void OnEnable()
    {
        loopInstance = AudioSystem.Play(loopSnd, gameObject, 0f, 1f);
    }

    void OnDisable()
    {
        if(loopInstance)
        {
            AudioSystem.StopAndDestroy(loopInstance);
        }
    }

    void Update()
    {
        if(isActive && !wasActive)
        {
            startInstance = AudioSystem.Play(startSnd, gameObject, 1f, 1f);
            // Clears the reference when the start sound is destroyed, so the stop check below
            // skips it.
            startInstance.onDestroyed = () =>
            {
                startInstance = null;
            };
        }
        else if(wasActive && !isActive)
        {
            AudioSystem.Play(endSnd, gameObject, 1f, 1f);
        }

        loopInstance.normalizedVolume = Mathf.MoveTowards(loopInstance.normalizedVolume, isActive ? 1 : 0, Time.deltaTime * 10f);

        if(startInstance != null && !isActive)
        {
            AudioSystem.StopAndDestroy(startInstance);
        }

        // Updating wasActive last makes each edge trigger only once.
        wasActive = isActive;    
    }
}
