// Stand-in for Unity's engine parts the scripts use, done plainly: Camera (orthographic), Animator
// (parameters and a current state set through Play; no clips), audio (clips advance, no sound comes
// out), renderers (no rendering), ParticleSystem (counts), Timeline/Playables (a director whose time
// advances), and the third-party DebugExtension drawing helpers (which draw nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z));
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = transform.InverseTransformPoint(p);
            return new Vector3(local.x / (2 * orthographicSize * aspect) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ViewportToWorldPoint(ScreenToViewportPoint(new Vector3(p.x, p.y, 0))), transform.forward);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    /// <summary>No clips: the current state changes only through Play, which stands in for a clip reaching a state.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] AnimatorStateInfo current;
        public float speed = 1;

        /// <summary>Stand-in only: every trigger set so far, in order (Unity has no getter for them).</summary>
        [NonSerialized] public readonly List<string> triggersSet = new List<string>();

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            triggersSet.Add(name);
        }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        public void Play(string stateName, int layer, float normalizedTime) =>
            current = new AnimatorStateInfo { state = stateName, normalizedTime = normalizedTime };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;
        public bool IsInTransition(int layerIndex) => false;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>No sound comes out: a playing source only advances its time over its clip (in real time).</summary>
    public class AudioSource : Behaviour, IEngineTick
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool loop, playOnAwake = true;
        public float spatialBlend, spread, dopplerLevel = 1, minDistance = 1, maxDistance = 500;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float delay;
        public bool isPlaying { get; private set; }

        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float delay)
        {
            this.delay = delay;
            isPlaying = clip != null;
        }
        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!isPlaying || !enabled || !gameObject.activeInHierarchy) return;
            if (delay > 0) { delay -= unscaledDeltaTime; return; }
            time += unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
    public class SpriteMask : Renderer { }

    public class ParticleSystem : Component
    {
        /// <summary>Stand-in only: how many particles Emit was asked for in all.</summary>
        public int emittedCount;
        public void Emit(int count) => emittedCount += count;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject { }

    public enum PlayState { Paused, Playing }

    /// <summary>Play advances time each frame (game time) until the asset's duration, and holds there.</summary>
    public class PlayableDirector : Behaviour, IEngineTick
    {
        public PlayableAsset playableAsset;
        public double time;
        [NonSerialized] readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        public PlayState state { get; private set; }
        public double duration => (playableAsset as Timeline.TimelineAsset)?.duration ?? 0;

        public void Play() => state = PlayState.Playing;
        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (state != PlayState.Playing || !enabled || !gameObject.activeInHierarchy) return;
            time = Math.Min(duration, time + deltaTime);
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TrackAsset : Playables.PlayableAsset { }

    public class TimelineAsset : Playables.PlayableAsset
    {
        /// <summary>Stand-in: set directly, there being no clips to measure.</summary>
        public double duration { get; set; }
        public List<TrackAsset> outputTracks = new List<TrackAsset>();
        public TrackAsset GetOutputTrack(int index) => outputTracks[index];
    }
}

/// <summary>Stand-in for the DebugExtension drawing helpers, over Debug.DrawLine (which draws nothing here).</summary>
public static class DebugExtension
{
    public static void DebugPoint(UnityEngine.Vector3 position, UnityEngine.Color color, float scale = 1, float duration = 0, bool depthTest = true) =>
        UnityEngine.Debug.DrawLine(position - UnityEngine.Vector3.up * scale * 0.5f, position + UnityEngine.Vector3.up * scale * 0.5f, color, duration, depthTest);
    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color) => UnityEngine.Debug.DrawLine(start, end, color);
}
