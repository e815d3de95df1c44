/*
 * Publishes this component as the static instance and hides its debug menu on Awake.
 */
using UnityEngine;

public class DebugMenuState : MonoBehaviour
{
    public static DebugMenuState instance;
    public GameObject debugMenu;

    void Awake()
    {
        instance = this;
        debugMenu.SetActive(false);
    }
}
