/*
 * Playback logic behind AudioSystem. Play resolves a per-definition player, applies repeat
 * throttling, picks a clip, takes a pooled object, configures its AudioSource and starts it; the
 * SoundInstance then calls the three Update methods every frame. Stopping either returns the
 * object to the pool at once or starts a fade to zero that SoundInstance finishes. Listener
 * helpers keep an id-indexed list of transforms for virtual listeners.
 */
using UnityEngine;

internal static class SoundInstanceUtils
{
    public static SoundInstance Play(AudioSystemState state, SoundDefinition def, GameObject owner, Vector3 position, float normalizedVolume, float normalizedPitch, float delay, bool followOwner, AudioClip overrideClip)
    {
        if (state == null || !state.isAudioEnabled)
            return null;

        if (!def.playerInstance)
            def.playerInstance = CreatePlayerInstance(state, def);

        var player = def.playerInstance;

        // The window is measured from lastPlayTime, which only unthrottled plays update. With
        // minTimeDelay 0.5 and an allowed count of 2, plays at 0, 0.1 and 0.2 succeed, the last
        // two counted as 1 and 2, and a play at 0.3 returns null.
        var doesTimeDelay = Time.time - player.lastPlayTime < player.definition.minTimeDelay;
        if (doesTimeDelay)
        {
            if (player.playCountBetweenMinTimeDelaySteps >= player.definition.playCountBetweenMinTimeDelaySteps)
                return null;

            player.playCountBetweenMinTimeDelaySteps++;
        }
        else
        {
            player.playCountBetweenMinTimeDelaySteps = 0;
        }

        AudioClip clip = null;
        if (overrideClip)
            clip = overrideClip;
        else if (player.definition.selectMode == SoundDefinition.SelectMode.Random)
        {
            // Random mode draws without replacement: each clip is used once before the pool is
            // refilled from the definition.
            if (player.clipPool.Count == 0)
                ListUtils.AddRangeNonAlloc(player.clipPool, player.definition.clips);

            var index = Random.Range(0, player.clipPool.Count);
            clip = player.clipPool[index];
            player.clipPool.RemoveAt(index);

            player.lastPlayedClip = clip;
        }
        else if (player.definition.selectMode == SoundDefinition.SelectMode.InOrder)
        {
            // IndexOf gives -1 when nothing has played yet or the last clip is no longer listed,
            // so playback starts at index 0; past the end it wraps to 0.
            var index = player.definition.clips.IndexOf(player.lastPlayedClip) + 1;
            if (index >= player.definition.clips.Count)
                index = 0;

            clip = player.definition.clips[index];

            player.lastPlayedClip = clip;
        }

        // A delay passed by the caller wins. Otherwise throttled plays are spread over the window;
        // in the example above, counts 1 and 2 give 0.25 s and 0.5 s. The divisor is never zero
        // here, because a zero allowed count has already returned null.
        if (doesTimeDelay && delay == 0)
        {
            if (player.definition.randomizeDelay)
                delay = doesTimeDelay ? Random.value * player.definition.minTimeDelay : 0;
            else
                delay = (float)player.playCountBetweenMinTimeDelaySteps / (float)player.definition.playCountBetweenMinTimeDelaySteps * player.definition.minTimeDelay;
        }

        var instanceObj = state.audioSourceInstancePool.CreateDisabled();
        // This is needed because when re-using the instance the transform doesn't get reset to 0,0,0
        instanceObj.transform.position = Vector3.zero;
        instanceObj.transform.rotation = Quaternion.identity;

        var instance = instanceObj.GetComponent<SoundInstance>();
        // Resets flags that a previous use may have left, before the object is enabled.
        InitFromPoolBeforeEnable(instance);
        instanceObj.gameObject.SetActive(true);

        instance.state = state;
        instance.owner = owner.transform;
        instance.definition = player.definition;
        instance.followOwner = followOwner;
        // Following sounds keep the point in the owner's local space so UpdateTransform can
        // rebuild the world position as the owner moves; other sounds keep the world position.
        instance.localPosition = followOwner ? owner.transform.InverseTransformPoint(position) : position;


        // With a fade-in the volume starts at 0 and LateUpdate raises the fade to 1 over
        // fadeInTime; otherwise the fade multiplier is 1 at once.
        if (player.definition.fadeInTime > 0)
        {
            ResetFade(instance, 0);
            Fade(instance, 1, player.definition.fadeInTime);
        }
        else
        {
            ResetFade(instance, 1);
        }
        // Random volume or pitch ignores the caller's value and picks a normalized point in the
        // definition's range.
        instance.normalizedVolume = player.definition.randomVolume ? Random.Range(0.0f, 1.0f) : normalizedVolume;
        UpdateNormalizedVolume(instance);
        instance.normalizedPitch = player.definition.randomPitch ? Random.Range(0.0f, 1.0f) : normalizedPitch;
        UpdateNormalizedPitch(instance);

        instance.audioSource.playOnAwake = false;
        instance.audioSource.clip = clip;
        instance.audioSource.spread = 0;
        instance.audioSource.dopplerLevel = 0;
        instance.audioSource.spatialBlend = player.definition.spatialBlend;
        instance.audioSource.loop = player.definition.loop;
        instance.audioSource.rolloffMode = AudioRolloffMode.Linear;
        if (player.definition.useCustomRolloff)
        {
            instance.audioSource.minDistance = player.definition.rolloffMinDistance;
            instance.audioSource.maxDistance = player.definition.rolloffMaxDistance;
        }
        else
        {
            instance.audioSource.minDistance = instance.state.minDistance;
            instance.audioSource.maxDistance = instance.state.maxDistance;
        }
        instance.audioSource.outputAudioMixerGroup = player.definition.mixerGroup;
        instance.audioSource.priority = player.definition.priority;

        instance.listenerId = player.definition.listenerId;

        UpdateTransform(instance);

        if (delay > Mathf.Epsilon)
            instance.audioSource.PlayDelayed(delay);
        else
            instance.audioSource.Play();

        instance.isAlive = true;

        // Throttled plays leave lastPlayTime alone, so they do not extend the window.
        if (!doesTimeDelay)
            player.lastPlayTime = Time.time;

        return instance;
    }

    static SoundDefinitionPlayer CreatePlayerInstance(AudioSystemState state, SoundDefinition def)
    {
        var playerObj = new GameObject("Sound: " + def.name);
        playerObj.transform.parent = state.playersContainer.transform;
        var player = playerObj.AddComponent<SoundDefinitionPlayer>();
        player.definition = def;
        state.playerInstances.Add(player);
        return player;
    }

    public static void UpdateTransform(SoundInstance instance)
    {
        if (!instance.owner)
            return;

        Vector3 worldPosition;
        if (instance.followOwner)
            worldPosition = instance.owner.TransformPoint(instance.localPosition);
        else
            worldPosition = instance.localPosition;

        // If virtual listeners are enabled, transform the sound local position from the virtual listener to the real listener.
        if (AudioSystem.state.useVirtualListeners)
        {
            // Maps the point from the virtual listener's local space into the real listener's; a
            // sound 3 units in front of virtual listener 1 is placed 3 units in front of the real
            // listener.
            var listenerTransform = GetListenerTransform(instance.state, instance.listenerId);
            if (listenerTransform == null)
                throw new UnityException("No listener found with id " + instance.listenerId);
            worldPosition = instance.state.realListener.transform.TransformPoint(listenerTransform.InverseTransformPoint(worldPosition));
        }

        instance.transform.position = worldPosition;
    }

    public static void StopAndDestroy(SoundInstance instance, float fadeOutTime = -1)
    {

        // Repeated calls, and calls on an instance that is no longer alive, do nothing.
        if (instance.isDestroying || !instance.isAlive)
            return;

        // A negative value means the definition's fadeOutTime is used; zero stops at once.
        if (fadeOutTime < 0)
            fadeOutTime = instance.definition.fadeOutTime;

        if (fadeOutTime > 0)
        {
            instance.isDestroying = true;
            SoundInstanceUtils.Fade(instance, 0, fadeOutTime);
        }
        else
        {
            Destroy(instance);
        }
    }

    static void ResetFade(SoundInstance instance, float target)
    {
        instance.fade = target;
        instance.fadeStart = 0;
        instance.fadeEnd = target;
        instance.fadeTime = 0;
        instance.fadeProgress = 1;
    }

    static void Fade(SoundInstance instance, float target, float fadeTime)
    {
        // Starts from the current fade value, so a fade-out begun during a fade-in does not jump.
        instance.fadeStart = instance.fade;
        instance.fadeEnd = target;
        instance.fadeTime = fadeTime;
        instance.fadeProgress = 0;
    }

    public static void Destroy(SoundInstance instance)
    {
        // The callback fires once and is cleared, so a reused pooled object does not carry it to
        // the next sound.
        if (instance.onDestroyed != null)
            instance.onDestroyed();

        instance.onDestroyed = null;
        instance.isAlive = false;
        instance.state.audioSourceInstancePool.Destroy(instance.gameObject);
    }

    public static void InitFromPoolBeforeEnable(SoundInstance soundInstance)
    {
        soundInstance.keepAliveWhenPaused = false;
        soundInstance.destroyWhenOwnerInactiveOrDestroyed = true;
        soundInstance.isDestroying = false;
        soundInstance.audioSource.time = 0;
        soundInstance.audioSource.outputAudioMixerGroup = null;
    }

    public static Transform GetListenerTransform(AudioSystemState audioSystemState, int id)
    {
        // Out-of-range ids give null, which UpdateTransform turns into an exception.
        if (id < 0 || id > audioSystemState.listenerTransforms.Count - 1)
            return null;

        return audioSystemState.listenerTransforms[id];
    }

    public static int GetListenerId(AudioSystemState audioSystemState, Transform listener)
    {
        return audioSystemState.listenerTransforms.IndexOf(listener);
    }

    public static void SetListenerTransform(AudioSystemState audioSystemState, int cameraId, Transform audioListenerTransform)
    {
        // Pads with nulls up to the id; id 2 on an empty list gives [null, null, transform].
        while (audioSystemState.listenerTransforms.Count < (cameraId + 1))
            audioSystemState.listenerTransforms.Add(null);

        audioSystemState.listenerTransforms[cameraId] = audioListenerTransform;
    }

    public static float InverseLerpUnclamped(float a, float b, float value)
    {
        // Returns 0 for a zero-width range instead of dividing by zero; a 2, b 4, value 5 gives
        // 1.5.
        if (a != b)
            return (value - a) / (b - a);

        return 0;
    }

    public static void UpdateNormalizedPitch(SoundInstance soundInstance)
    {
        // Clamping keeps the pitch inside the range, while unclamped extrapolates: min 1, max 2,
        // normalized 1.5 gives 2 against 2.5.
        soundInstance.audioSource.pitch = soundInstance.definition.clampPitch ?
            Mathf.Lerp(soundInstance.definition.minPitch, soundInstance.definition.maxPitch, soundInstance.normalizedPitch)
            : Mathf.LerpUnclamped(soundInstance.definition.minPitch, soundInstance.definition.maxPitch, soundInstance.normalizedPitch);
    }

    public static void UpdateNormalizedVolume(SoundInstance soundInstance)
    {
        // Volume is the fade multiplier times the mapped value; min 0.2, max 0.8, normalized 0.5
        // and fade 0.5 give 0.25.
        soundInstance.audioSource.volume = soundInstance.fade *
            (soundInstance.definition.clampVolume ?
            Mathf.Lerp(soundInstance.definition.minVolume, soundInstance.definition.maxVolume, soundInstance.normalizedVolume)
            : Mathf.LerpUnclamped(soundInstance.definition.minVolume, soundInstance.definition.maxVolume, soundInstance.normalizedVolume));
    }
}
