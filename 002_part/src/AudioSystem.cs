/*
 * Static entry point that builds the shared audio state before the first scene loads and passes
 * every play and stop request to SoundInstanceUtils with that state. Init creates two container
 * objects in the first scene, an inactive template holding an AudioSource and a SoundInstance, and
 * a pool pre-filled with clones of that template. The Play overloads differ only in the position,
 * follow flag and override clip they pass, and all of them add no extra delay.
 */
using UnityEngine;

public static class AudioSystem
{
    public static AudioSystemState state;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        // Created here and read through this static field by every play call and by
        // UpdateTransform.
        state = new AudioSystemState();

        // A scene must be first in the build settings in order for this to work
        var firstScene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(0);

        var playersContainer = new GameObject("__SOUND_PLAYERS");
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(playersContainer, firstScene);
        state.playersContainer = playersContainer;

        var instancesContainer = new GameObject("__SOUND_INSTANCES");
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(instancesContainer, firstScene);

        // The template stays inactive, so the pool's clones also start inactive until
        // SoundInstanceUtils.Play enables them.
        state.prefab = new GameObject("_Audio prefab");
        state.prefab.transform.parent = instancesContainer.transform;
        var audioSource = state.prefab.AddComponent<AudioSource>();
        var soundInstance = state.prefab.AddComponent<SoundInstance>();
        soundInstance.audioSource = audioSource;
        state.prefab.SetActive(false);

        state.audioSourceInstancePool = new SimpleGameObjectPool();
        state.audioSourceInstancePool.prefab = state.prefab;
        state.audioSourceInstancePool.instanceName = "Audio Source";
        state.audioSourceInstancePool.containerTransform = instancesContainer.transform;
        // Fewer instances in the editor, it gets bogged down when instantiating 256 instances.
        int poolSize = Application.isEditor ? 16 : 256;
        state.audioSourceInstancePool.CreateInstancesInPool(poolSize);
    }

    public static SoundInstance PlayFollowing(SoundDefinition def, GameObject owner, float volume = 1, float pitch = 1)
    {
        // Following sounds store their position relative to the owner, so they move with it every
        // frame.
        return Play(def, owner, owner.transform.position, volume, pitch, 0, true, null);
    }

    public static SoundInstance Play(SoundDefinition def, GameObject owner, float volume = 1, float pitch = 1)
    {
        return Play(def, owner, owner.transform.position, volume, pitch, 0, false, null);
    }

    public static SoundInstance Play(SoundDefinition def, GameObject owner, Vector3 position, float volume = 1, float pitch = 1)
    {
        return Play(def, owner, position, volume, pitch, 0, false, null);
    }

    public static SoundInstance PlayWithOverrideClip(SoundDefinition def, GameObject owner, AudioClip clip, float volume = 1, float pitch = 1)
    {
        return Play(def, owner, owner.transform.position, volume, pitch, 0, false, clip);
    }

    public static SoundInstance Play(SoundDefinition def, GameObject owner, Vector3 position, float normalizedVolume, float normalizedPitch, float delay, bool followOwner, AudioClip overrideClip)
    {
        return SoundInstanceUtils.Play(state, def, owner, position, normalizedVolume, normalizedPitch, delay, followOwner, overrideClip);
    }

    public static void StopAndDestroy(SoundInstance instance)
    {
        // Passing -1 makes the stop use the definition's own fade-out time.
        SoundInstanceUtils.StopAndDestroy(instance, -1);
    }
}
