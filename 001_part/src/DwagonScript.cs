/*
 * Drives two child Animators, a dragon and its fire, keeping their faya flag on while a pointer
 * holds the object and playing a sound when it starts. Release is caught both by the pointer-up
 * event and by polling the stored handle in Update. A press that ends without an up event
 * therefore still stops the fire.
 */
using UnityEngine;

public class DwagonScript : MonoBehaviour, ICustomPointerDownEvent, ICustomPointerUpEvent
{
    private Animator dragNim;
    private Animator fayaNim;
    InputHandle activeHandle;

    public SoundDefinition sound;

    void Start()
    {
        // GetComponentsInChildren includes this object's own Animator, and Start throws if fewer
        // than two are found.
        Animator[] components = GetComponentsInChildren<Animator>();
        // on suppose que le premier component retourner par getComponents est dragon boy
        dragNim = components[0];
        fayaNim = components[1];
    }   

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        StartFaya();
        activeHandle = handle;
    }

    void ICustomPointerUpEvent.OnPointerUp(InputHandle handle)
    {
        StopFaya();
    }

    private void Update()
    {
        if (activeHandle && !activeHandle.IsPointerPressed)
        {
            activeHandle = null;
            StopFaya();
        }
    }
    void StartFaya()
    {
        dragNim.SetBool("faya", true);
        fayaNim.SetBool("faya", true);
        AudioSystem.Play(sound, gameObject, 1, 1);
    }
    void StopFaya()
    {
        dragNim.SetBool("faya", false);
        fayaNim.SetBool("faya", false);
    }
    /// <summary>
    /// Also sets ulti_faya, which nothing here clears.
    /// </summary>
    public void FAYA() {
        dragNim.SetBool("ulti_faya", true);
        dragNim.SetBool("faya", true);
        fayaNim.SetBool("faya", true);
    }

}
