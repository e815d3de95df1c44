/*
 * Each frame, keeps the Button clickable only while GameState.timeSinceEnd is zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableButtonInteractionIfLost : MonoBehaviour
{
    void Update()
    {
        GetComponent<Button>().interactable = GameState.instance.timeSinceEnd <= 0;
    }
}
