using UnityEngine;

/// <summary>
/// Redirects all input events to a target GameObject.
/// </summary>
public class InputRedirect : MonoBehaviour
{
    /// <summary>
    /// The GameObject that receives the redirected events.
    /// </summary>
    public GameObject target;
}
