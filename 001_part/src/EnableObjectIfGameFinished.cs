/*
 * Activates the target at start if a finished game is recorded, else deactivates it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class EnableObjectIfGameFinished : MonoBehaviour
{
    [FormerlySerializedAs("objectToEnable")]
    public GameObject targetObject;
    void Start()
    {
        targetObject.SetActive(PersistentData.GameWasFinished);
    }
}
