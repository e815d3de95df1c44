/*
 * One pooled playing sound: each LateUpdate advances its fade, stops it when the clip ends or the
 * owner is gone, and otherwise reapplies volume, pitch and position.
 */
using System;
using UnityEngine;

public class SoundInstance : MonoBehaviour
{
    public AudioSystemState state;
    public AudioSource audioSource;
    public float normalizedPitch = 1;
    public float normalizedVolume = 1;

    public bool destroyWhenOwnerInactiveOrDestroyed = true;
    public bool keepAliveWhenPaused;
    public SoundDefinition definition;
    public Transform owner;
    public bool followOwner;
    public Vector3 localPosition;
    public Action onDestroyed;

    internal int listenerId = 0;
    internal bool isDestroying;
    bool isPaused;

    internal float fade;
    internal float fadeTime;
    internal float fadeStart;
    internal float fadeEnd;
    internal float fadeProgress;
    public bool isAlive { get; internal set; }

    void LateUpdate()
    {
        if (fadeProgress < 1)
        {
            // fadeTime is zero only when fadeProgress is already 1, so this never divides by zero;
            // a fadeTime of 2 at 60 fps takes about 120 frames.
            fadeProgress += Time.deltaTime / fadeTime;
            fade = Mathf.Lerp(fadeStart, fadeEnd, Interpolation.Hermite(fadeProgress));
        }

        var stoppedPlaying = (!audioSource.isPlaying && !keepAliveWhenPaused);
        var ownerDestroyed = (destroyWhenOwnerInactiveOrDestroyed && (!owner || !owner.gameObject.activeInHierarchy));
        // While paused the stop check is skipped; an instance that is already fading out falls to
        // the else branch, so its falling volume keeps being applied.
        if (!isPaused && (stoppedPlaying || ownerDestroyed) && !isDestroying)
        {
            SoundInstanceUtils.StopAndDestroy(this);
        }
        else
        {
            SoundInstanceUtils.UpdateNormalizedVolume(this);
            SoundInstanceUtils.UpdateNormalizedPitch(this);
            SoundInstanceUtils.UpdateTransform(this);
        }

        // A fade-out started by StopAndDestroy ends here, and the object goes back to the pool.
        if (isDestroying && fadeProgress >= 1)
        {
            SoundInstanceUtils.Destroy(this);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        isPaused = !hasFocus;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }
}
