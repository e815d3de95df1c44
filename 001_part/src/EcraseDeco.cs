/*
 * Plays a squash trigger on press and a release trigger on pointer-up or pointer-out, each with an
 * optional sound. EcraseDecoTickle also calls Down and Up directly. The component also runs in
 * edit mode.
 */
using UnityEngine;

[ExecuteAlways]
public class EcraseDeco : MonoBehaviour, ICustomPointerDownEvent, ICustomPointerUpEvent, ICustomPointerOutEvent
{
    public SoundDefinition downSound;
    public SoundDefinition upSound;

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        Down();
    }

    void ICustomPointerUpEvent.OnPointerUp(InputHandle handle)
    {
        Up();
    }

    void ICustomPointerOutEvent.OnPointerOut(InputHandle handle)
    {
        Up();
    }

    internal void Down()
    {
        GetComponent<Animator>().SetTrigger("ecrase");
        // Unassigned sounds are skipped, so only the animation trigger fires.
        if (downSound)
        {
            AudioSystem.Play(downSound, gameObject, 1, 1);
        }
    }

    internal void Up()
    {
        GetComponent<Animator>().SetTrigger("release");
        if (upSound)
        {
            AudioSystem.Play(upSound, gameObject, 1, 1);
        }
    }
}
