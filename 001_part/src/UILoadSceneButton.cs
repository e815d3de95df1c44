/*
 * Loads the chosen scene through the scene manager instance when the sibling Button is clicked;
 * the listener exists only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadSceneButton : MonoBehaviour
{
    public GameScene scene;

    void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        GameSceneUtils.LoadScene(GameSceneManager.instance, scene);
    }
}
