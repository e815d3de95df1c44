/*
 * Presses and releases an Animator through the custom pointer events. A release waits half a
 * second and then flags the parent DringSpawner as clicked. Pointer-out only releases the
 * animation and sets no flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DringScript : MonoBehaviour, ICustomPointerDownEvent, ICustomPointerUpEvent, ICustomPointerOutEvent
{
    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        GetComponent<Animator>().SetBool("clickDown", true);
    }

    void ICustomPointerUpEvent.OnPointerUp(InputHandle handle)
    {
        GetComponent<Animator>().SetBool("clickDown", false);
        StartCoroutine(gameOver());
    }

    void ICustomPointerOutEvent.OnPointerOut(InputHandle handle)
    {
        GetComponent<Animator>().SetBool("clickDown", false);
    }

    IEnumerator gameOver()
    {
        // Each release starts its own coroutine, so repeated releases each set the flag again.
        yield return new WaitForSeconds(0.5f);
        GetComponentInParent<DringSpawner>().clicked = true;
    }
}
