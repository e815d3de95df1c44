/*
 * Starts a sound that follows its GameObject on enable and stops it on disable.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour
{
    public SoundDefinition soundDefinition;
    public bool randomizeStart;
    [Range(0, 1)] public float startVolume = 1;
    [Range(0, 1)] public float startPitch = 1;
    public SoundInstance instance { get; internal set; }

    void OnEnable()
    {
        instance = AudioSystem.PlayFollowing(soundDefinition, gameObject, startVolume, startPitch);
        // Play returns null when audio is off or the sound is throttled, so the random seek into
        // the clip is guarded.
        if (randomizeStart && instance)
            instance.audioSource.time = Random.Range(0, instance.audioSource.clip.length);
    }

    void OnDisable()
    {
        if (!instance)
            return;

        AudioSystem.StopAndDestroy(instance);
    }
}
