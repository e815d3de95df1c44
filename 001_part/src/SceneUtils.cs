/*
 * Turns a build index into its scene's file name, such as "Assets/Scenes/Title.unity" into
 * "Title".
 */
using System.IO;
using UnityEngine.SceneManagement;

public static class SceneUtils
{
    public static string NameFromBuildIndex(int buildIndex)
    {
        return Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(buildIndex));
    }
}
