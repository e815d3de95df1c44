/*
 * Marks the assigned IntroSkipState as skipped when the sibling Button is clicked while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkipIntroButton : MonoBehaviour
{
    public IntroSkipState skipState;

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
        skipState.introSkipped = true;
    }
}
