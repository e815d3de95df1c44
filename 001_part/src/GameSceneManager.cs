using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[DefaultExecutionOrder(300)]
public class GameSceneManager : MonoBehaviour
{
    public string currentSceneName { get; private set; }
    public string requestedSceneName { get; private set; }
    public bool requestSceneChange { get; private set; }
    public string previousSceneName { get; private set; }

    public static GameSceneManager instance
    {
        get; private set;
    }

    string preloadedScene;
    AsyncOperation asyncPreloadOp;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Low priority keeps async preloading from stalling the running scene.
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        // A single loaded scene means a normal start with only the startup scene, so build index 1
        // is loaded on top of it.
        if (SceneManager.sceneCount == 1)
        {
            LoadScene(SceneUtils.NameFromBuildIndex(1));
        }
        else
        {
            // Editor only: in-editor play start case:
            // Scenes are already loaded, but additively.
            var lastScene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
            SceneManager.SetActiveScene(lastScene);
            currentSceneName = lastScene.name;
        }
    }

    void Update()
    {
        if (requestSceneChange)
        {
            // Started from Update so several LoadScene calls in one frame result in a single load
            // of the last requested name.
            StartCoroutine(LoadSceneCoroutine(requestedSceneName));
            requestSceneChange = false;
        }
    }

    IEnumerator LoadSceneCoroutine(string sceneName)
    {
        // Unload all non-core game scenes
        // (We never remove the startup scene)
        for (int i = 1; i < SceneManager.sceneCount; ++i)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.isLoaded)
            {
                // With several additive scenes loaded, only the last one unloaded ends up as
                // previousSceneName.
                previousSceneName = scene.name;
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        // Remove message requests that already timed out:
        BubbleMessages.instance.ClearAll(BubbleClearMode.LeavePersistent);

        // A preload must match the requested name, which LoadScene enforces by throwing otherwise.
        if (asyncPreloadOp != null)
        {
            // Start activation of preloaded scene (which might wait for 1 frame)
            yield return null;
            // Wait until activation
            while (asyncPreloadOp.progress < 0.9f)
            {
                yield return null;
            }
            asyncPreloadOp.allowSceneActivation = true;
            yield return asyncPreloadOp;
            asyncPreloadOp = null; // no longer required
            preloadedScene = null;

        }
        else
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            // Additive LoadScene completes on the next frame; SetActiveScene needs the scene
            // loaded first.
            yield return null; // wait one frame
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        currentSceneName = requestedSceneName;
    }

    /// <summary>
    /// Starts loading a scene specified via a scene name.
	/// Scene names are specified in the editor via File->Build Settings.
    /// </summary>
    /// <param name="scene">The name of the scene to load.</param>
    public void LoadScene(string scene)
    {
        // Requesting a different scene during a pending preload throws instead of silently
        // discarding the preload.
        if (asyncPreloadOp != null && preloadedScene != scene)
        {
            throw new UnityException("Preloaded scene " + preloadedScene + ", but trying to load " + scene);
        }

        requestSceneChange = true;
        requestedSceneName = scene;
    }

    public void PreloadScene(string sceneName)
    {
        if (asyncPreloadOp != null)
        {
            // Only one preload may be pending at a time.
            throw new UnityException("Already preloading");
        }

        asyncPreloadOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        asyncPreloadOp.allowSceneActivation = false; // Wait with activation until the scene is loaded
        preloadedScene = sceneName;
    }
}
