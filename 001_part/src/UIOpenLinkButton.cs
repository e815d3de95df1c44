/*
 * Opens linkStr with Application.OpenURL when the sibling Button is clicked while this component
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOpenLinkButton : MonoBehaviour
{
    public string linkStr;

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
        Application.OpenURL(linkStr);
    }
}
