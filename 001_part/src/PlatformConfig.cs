/*
 * Publishes, through the instance set in Awake, whether donating is possible.
 */
using UnityEngine;

public class PlatformConfig : MonoBehaviour
{
    public static PlatformConfig instance;
    public bool isDonatePossible;

    void Awake()
    {
        instance = this;
    }
}
