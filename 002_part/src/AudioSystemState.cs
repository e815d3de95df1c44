/*
 * Shared, mutable state for the audio system: the pool and containers set up by AudioSystem.Init,
 * the listener mapping, and the default rolloff distances used when a definition has no custom
 * rolloff.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSystemState
{
    internal GameObject playersContainer;
    internal SimpleGameObjectPool audioSourceInstancePool;

    public bool useVirtualListeners;
    public AudioListener realListener { get; internal set; }
    public List<Transform> listenerTransforms { get; set; } = new List<Transform>();

    internal GameObject prefab;

    public bool isAudioEnabled = true;
    public float maxDistance { get; set; } = 400;
    public float minDistance { get; set; } = 50;

    internal List<SoundDefinitionPlayer> playerInstances = new List<SoundDefinitionPlayer>();
}
