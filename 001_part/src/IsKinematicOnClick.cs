using UnityEngine;
public class IsKinematicOnClick : MonoBehaviour, ICustomPointerDownEvent
{
    Rigidbody2D myRigid;

    // Start is called before the first frame update
    void Start()
    {
        myRigid = GetComponent<Rigidbody2D>();
    }

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        // Turns the body dynamic on first press; it never becomes kinematic again here.
        myRigid.isKinematic = false;
    }
}
