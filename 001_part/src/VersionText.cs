/*
 * Shows the app version and up to ten characters of the commit text resource, or 0 when that
 * resource is missing.
 */
using UnityEngine;
using TMPro;

public class VersionText : MonoBehaviour
{
    void Start()
    {
        var textAsset = Resources.Load<TextAsset>("commit");
        var commit = textAsset ? textAsset.text : "0";
        var commitSnippet = commit.Substring(0, Mathf.Min(commit.Length, 10));
        GetComponent<TextMeshProUGUI>().text = Application.version + " / " + commitSnippet;
    }
}
