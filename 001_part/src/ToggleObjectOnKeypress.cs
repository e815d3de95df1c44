/*
 * Flips targetObject between active and inactive each frame the chosen key goes down.
 */
using UnityEngine;


public class ToggleObjectOnKeypress : MonoBehaviour
{
    public GameObject targetObject;
    public KeyCode key;

    private void Update()
    {
        if (Input.GetKeyDown(key))
        {
            targetObject.SetActive(!targetObject.activeSelf);
        }
    }
}
