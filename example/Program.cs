/*
 * Main resets the host, registers the build scenes with only the startup scene given content,
 * boots, and prints the active scene. It then runs ten frames and prints GameSceneManager's
 * current scene name each time it changes. The startup scene wires the bubble, input, store and
 * config singletons that the game's scripts reach through their static instances.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: registers the build scenes, builds the startup scene's objects, boots and
/// runs frames, printing each scene as it becomes the current one.
/// </summary>
public static class Program
{
    /// <summary>Build scene 0, the startup scene, as the game's scene holds it.</summary>
    public static void BuildStartupScene()
    {
        // The MainCamera tag lets Camera.main find this camera. At z = -10 it sits in front of the
        // z = 0 plane the input handles lie on.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        new GameObject("GameSceneManager").AddComponent<GameSceneManager>();

        var recipe = ScriptableObject.CreateInstance<RecipeSteps>();
        recipe.steps = new List<RecipeStep>();
        // Two steps in play order, each naming its scene and the GameScene a win leads to; for
        // example, "StartWashHands" leads to Timer.
        foreach (var (scene, success) in new[] { ("StartWashHands", GameScene.Timer), ("ResultatBanane", GameScene.EndDoor) })
        {
            var step = ScriptableObject.CreateInstance<RecipeStep>();
            step.sceneName = scene;
            step.successScene = success;
            recipe.steps.Add(step);
        }
        var gameState = new GameObject("GameState").AddComponent<GameState>();
        gameState.recipe = recipe;
        gameState.maxTime = 180;

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        var bubble = new GameObject("Bubble", typeof(RectTransform));
        bubble.transform.SetParent(canvas.transform);
        var bubbles = canvas.AddComponent<BubbleMessages>();
        bubbles.bubble = bubble;
        bubbles.text = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        bubbles.text.transform.SetParent(bubble.transform);
        bubbles.buttonTemplate = new GameObject("Button", typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        bubbles.buttonTemplate.transform.SetParent(bubble.transform);
        // Each clone of the button template carries this Label, and BubbleMessages.Refresh writes
        // the button's text into it through GetComponentInChildren.
        new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(bubbles.buttonTemplate.transform);

        new GameObject("TouchInputManager").AddComponent<TouchInputManager>();
        new GameObject("PlatformConfig").AddComponent<PlatformConfig>().isDonatePossible = true;
        // SteamManager.Initialized is false unless something sets it, so IAPManager gets no
        // purchase manager here and isSupported is false.
        new GameObject("IAPManager").AddComponent<IAPManager>();

        var debugMenu = new GameObject("DebugMenu");
        debugMenu.transform.SetParent(canvas.transform);
        new GameObject("DebugMenuState").AddComponent<DebugMenuState>().debugMenu = debugMenu;
    }

    /// <summary>Scene 0 the startup scene, scene 1 the title, then the GameScene names.</summary>
    public static void AddBuildScenes(Action buildStartup, Func<string, Action> sceneBuilder)
    {
        // Registration order sets the build indices: 0 is the startup scene, 1 is Title, then
        // every other GameScene member except None, in enum order. Each is named as
        // GameSceneUtils.GetSceneName names it.
        Host.AddScene("Startup", buildStartup);
        Host.AddScene(GameScene.Title.ToString(), sceneBuilder(GameScene.Title.ToString()));
        foreach (GameScene scene in Enum.GetValues(typeof(GameScene)))
            if (scene != GameScene.None && scene != GameScene.Title)
                Host.AddScene(scene.ToString(), sceneBuilder(scene.ToString()));
    }

    public static void Main()
    {
        Host.Reset();
        // Every scene other than the startup one gets a null builder, so it loads with nothing in
        // it.
        AddBuildScenes(BuildStartupScene, name => null);
        Host.Boot();
        Console.WriteLine("current scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        string shown = null;
        for (int frame = 0; frame < 10; frame++)
        {
            Host.Frame();
            // Stays null until a scene load is reported; only changes are printed, so a scene
            // staying current for several frames prints once.
            var current = GameSceneManager.instance.currentSceneName;
            if (current != null && current != shown)
            {
                shown = current;
                Console.WriteLine("current scene: " + current);
            }
        }
    }
}
