public static class GameSceneUtils
{
    public static void LoadScene(GameSceneManager manager, GameScene scene)
    {
        manager.LoadScene(GetSceneName(scene));
    }

    /// <summary>
    /// Scenes are named after their GameScene member.
    /// </summary>
    public static string GetSceneName(GameScene scene)
    {
        return scene.ToString();
    }
}
