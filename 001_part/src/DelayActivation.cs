/*
 * Activates the target object once delay seconds have passed after this component is enabled.
 * Disabling the component first stops the pending activation, and a later enable restarts the full
 * wait.
 */
using System.Collections;
using UnityEngine;

public class DelayActivation : MonoBehaviour
{
    public GameObject target;
    public float delay;

    private Coroutine coroutine;

    private void OnEnable()
    {
        coroutine = StartCoroutine(DelayedActivation());
    }

    private void OnDisable()
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
    }

    IEnumerator DelayedActivation()
    {
        yield return new WaitForSeconds(delay);

        // This only activates; nothing here deactivates the target again.
        target.SetActive(true);
    }
}
