/*
 * Plays a first animation on the first press, then on the press after a release plays a second one
 * and disables the collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class tworeactions : MonoBehaviour, ICustomPointerDownEvent, ICustomPointerUpEvent
{
    private Animator animator;
    private int fois;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        name = gameObject.name.ToString();
        fois = 0;
    }

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        if (fois == 0)
        {
            animator.Play(name);
        }
        else if (fois == 1)
        {
            animator.Play(name + "2");
            GetComponent<Collider2D>().enabled = false;
        }
    }
    void ICustomPointerUpEvent.OnPointerUp(InputHandle handle)
    {
        // Because the count rises on release, the second animation needs a full press-and-release
        // first.
        fois++;
    }
}
