/*
 * Loops forever from Start, squashing the EcraseDeco for 0.2 seconds and then waiting a random
 * time between min and max before the next squash.
 */
using UnityEngine;

public class EcraseDecoTickle : MonoBehaviour
{
    public float minRangeWaitingTime = 5;
    public float maxRangeWaitingTime = 10;

    System.Collections.IEnumerator Start()
    {
        var ecrase = GetComponent<EcraseDeco>();

        while (true)
        {
            ecrase.Down();

            yield return new WaitForSeconds(0.2f);

            ecrase.Up();

            // Range with float arguments: with 5 and 10, any wait from 5 to 10 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minRangeWaitingTime, maxRangeWaitingTime));
        }
    }    
}
