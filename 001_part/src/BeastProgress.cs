/*
 * Each frame counts children whose BeastScript is marked dead and sets the shared step success
 * once all are dead; with no children this holds at once.
 */
using UnityEngine;

public class BeastProgress : MonoBehaviour
{
    void Update()
    {
        var deadBeastCount = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<BeastScript>().isDead)
            {
                deadBeastCount++;
            }
        }

        if (deadBeastCount == transform.childCount)
        {
            StepState.instance.success = true;
        }
    }
}
