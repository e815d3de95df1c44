/*
 * Per-definition runtime state kept between plays; lastPlayTime starts far in the past so the
 * first play is never throttled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundDefinitionPlayer : MonoBehaviour
{
    public SoundDefinition definition;

    internal AudioClip lastPlayedClip;
    internal List<AudioClip> clipPool = new List<AudioClip>();
    internal float lastPlayTime = -999;
    internal int playCountBetweenMinTimeDelaySteps;
}
