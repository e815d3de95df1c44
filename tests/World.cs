using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part for a test: the example's build scenes and startup scene, the scenes a
/// test builds, frames and the pointer.
/// </summary>
public static class World
{
    /// <summary>Boots the startup scene with these scene builders and lets it load build scene 1.</summary>
    public static void Start(Dictionary<string, Action> scenes = null, Action startup = null)
    {
        Host.Reset();
        Program.AddBuildScenes(() => { Program.BuildStartupScene(); startup?.Invoke(); },
            name => scenes != null && scenes.TryGetValue(name, out var build) ? build : null);
        Host.Boot();
        Host.Frame();
        Host.Frame();
    }

    /// <summary>Boots, then loads one scene holding what build creates, and returns once it is current.</summary>
    public static void StartIn(string scene, Action build, Action startup = null)
    {
        Start(new Dictionary<string, Action> { [scene] = build }, startup);
        Load(scene);
    }

    public static void Load(string scene)
    {
        GameSceneManager.instance.LoadScene(scene);
        for (int i = 0; i < 10 && GameSceneManager.instance.currentSceneName != scene; i++) Host.Frame();
    }

    public static Vector2 ToScreen(Vector3 world)
    {
        var v = Camera.main.WorldToViewportPoint(world);
        return new Vector2(v.x * Screen.width, v.y * Screen.height);
    }

    /// <summary>Moves the mouse to a world point, pressed or not, and runs a frame.</summary>
    public static void Pointer(Vector3 world, bool pressed)
    {
        Host.SetMouse(ToScreen(world), pressed);
        Host.Frame();
    }

    /// <summary>Presses and releases the mouse at a world point.</summary>
    public static void Tap(Vector3 world)
    {
        Pointer(world, true);
        Pointer(world, false);
    }

    /// <summary>A GameObject with these components, at a position, under a parent.</summary>
    public static GameObject Make(string name, Vector3 position, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    public static SoundDefinition Sound(string name = "sound", float length = 1, int clipCount = 1)
    {
        var def = ScriptableObject.CreateInstance<SoundDefinition>();
        def.name = name;
        def.clips = new List<AudioClip>();
        for (int i = 0; i < clipCount; i++) def.clips.Add(AudioClip.Create(name + i, (int)(length * 1000), 1, 1000, false));
        return def;
    }

    /// <summary>How many instances of this definition are playing now.</summary>
    public static int Playing(SoundDefinition def) =>
        Array.FindAll(UnityEngine.Object.FindObjectsOfType<SoundInstance>(), i => i.definition == def && i.audioSource.isPlaying).Length;

    public static BubbleMessage Message(string text, bool persistent = false)
    {
        var m = ScriptableObject.CreateInstance<BubbleMessage>();
        m.text = text;
        m.persistent = persistent;
        return m;
    }
}
