/*
 * Asset that describes how a sound is chosen and played: its clip list and selection mode, the
 * volume and pitch ranges that normalized values map into, repeat throttling, fades, spatial and
 * mixer settings, and an index into the state's listener list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundDefinition : ScriptableObject
{
    public enum SelectMode
    {
        Random,
        InOrder
    }

    public List<AudioClip> clips;

    public bool randomVolume;
    [Range(0, 1)] public float minVolume;
    [Range(0, 1)] public float maxVolume = 1;
    public bool clampVolume = true;

    public bool randomPitch;
    [Range(0, 5)] public float minPitch = 1;
    [Range(0, 5)] public float maxPitch = 1;
    public bool clampPitch = true;

    public float minTimeDelay = 0;
    /// <summary>
    /// Within minTimeDelay, this many extra plays are allowed before further plays are dropped.
    /// </summary>
    public int playCountBetweenMinTimeDelaySteps;
    public bool randomizeDelay;

    public bool loop;

    [Range(0, 1)] public float spatialBlend = 1;
    public int priority = 128;

    public SelectMode selectMode;

    public AudioMixerGroup mixerGroup;

    public float fadeInTime;
    public float fadeOutTime;

    public int listenerId = 0;

    public bool useCustomRolloff = false;
    public float rolloffMinDistance;
    public float rolloffMaxDistance;

    // Caching
    public SoundDefinitionPlayer playerInstance { get; set; }
}
