/*
 * Makes the Button on this object load the scene recorded as the previous one; the click listener
 * is only attached while enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIBackToPreviousSceneButton : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        GameSceneManager.instance.LoadScene(GameSceneManager.instance.previousSceneName);
    }
}
