/*
 * A tappable beast that hops and waves on random timers until it is tapped, and is then crushed by
 * a finger sprite that slides in from a point level with the UnderTheCamera object. The tap stops
 * both timer loops, disables the collider and finishes task 0. Update then moves the finger
 * through go_up, smash and godown, and marks the beast dead and freezes its body when the finger
 * arrives. The smash stage ends only when the finger animator reaches doigt_after, which starts
 * the return trip and the beast's death animation; BeastProgress reads isDead.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BeastScript : MonoBehaviour, ICustomPointerDownEvent
{
    public Animator beastAnim;
    public Animator fingerAnim;
    public GameObject finger;
    public Transform fingerStartPosition;
    /// <summary>
    /// Finger travel speed in world units per second; the time for one trip is distance divided by
    /// this.
    /// </summary>
    private float fingerSpeed = 20.0f;

    private float fingerStartTime;
    private FingerState fingerState;
    Transform underCamera;

    public float randomJumpMin = 1;
    public float randomJumpMax = 2;
    public float randomHelloMin = 4;
    public float randomHelloMax = 5;
    bool continueJump = false;
    bool continueHello = false;
    private float jumpForce = 50;

    public bool isBeast = true;
    public bool isDead = false;

    public SoundDefinition squish;

    private enum FingerState
    {
        nothing,
        go_up,
        smash,
        godown
    }

    void Start()
    {
        finger.gameObject.SetActive(false);
        fingerState = FingerState.nothing;
        underCamera = GameObject.Find("UnderTheCamera").transform;
        continueJump = true;
        StartCoroutine(RandomJump());
        continueHello = true;
        StartCoroutine(RandomHello());
    }

    void Update()
    {
        // Pins the finger's start point to the camera-anchored height each frame, keeping its own
        // x and z, so the slide starts from that height even when the camera moves.
        fingerStartPosition.position = new Vector3(
            fingerStartPosition.position.x,
            underCamera.position.y,
            fingerStartPosition.position.z);
        float distance = Vector3.Distance(fingerStartPosition.position, transform.position);
        // Fraction of the trip done: with distance 10 and speed 20, 0.25 s after the start gives
        // 0.5, and the trip ends after 0.5 s. Lerp clamps values above 1, so the finger rests on
        // its end point until the state changes.
        float timeRatio = (Time.time - fingerStartTime) * fingerSpeed / distance;
        // Aims at the beast's x and y but keeps the finger's own z.
        Vector3 target = new Vector3(transform.position.x, transform.position.y, finger.transform.position.z);
        switch (fingerState)
        {
            case FingerState.go_up:
                finger.transform.position = Vector3.Lerp(fingerStartPosition.position,
                    target,
                    timeRatio);
                if (timeRatio > 1f)
                {
                    fingerState = FingerState.smash;
                    fingerAnim.SetTrigger("ecrase");
                    AudioSystem.Play(squish, gameObject);
                    isDead = true;
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    // Zero velocity plus kinematic leaves the dead body fixed where the finger
                    // landed.
                    GetComponent<Rigidbody2D>().isKinematic = true;
                }

                break;
            case FingerState.godown:
                finger.transform.position = Vector3.Lerp(target,
                    fingerStartPosition.position,
                    timeRatio);
                if (timeRatio > 1f)
                {
                    fingerState = FingerState.nothing;
                    finger.gameObject.SetActive(false);
                }

                break;
        }

        // Smash waits for the finger animation rather than a timer; fingerStartTime is reset so
        // the return trip's ratio starts again from 0.
        if (fingerAnim.GetCurrentAnimatorStateInfo(0).IsName("doigt_after") && fingerState == FingerState.smash)
        {
            fingerStartTime = Time.time;
            fingerState = FingerState.godown;
            beastAnim.SetTrigger("beastDied");
        }
    }

    void ICustomPointerDownEvent.OnPointerDown(InputHandle handle)
    {
        // Clearing these flags ends each random loop after its current wait, and turning off the
        // collider keeps the beast from being tapped twice.
        continueJump = false;
        continueHello = false;
        GetComponent<Collider2D>().enabled = false;
        FindObjectOfType<TaskMessageSequence>().FinishTask(0);
        finger.gameObject.SetActive(true);
        fingerState = FingerState.go_up;
        fingerStartTime = Time.time;
    }

    System.Collections.IEnumerator RandomHello()
    {
        while (continueHello)
        {
            yield return new WaitForSeconds(Random.Range(randomHelloMin, randomHelloMax));
            if (continueHello && isBeast)
            {
                beastAnim.SetTrigger("beastHello");
            }
        }
    }

    System.Collections.IEnumerator RandomJump()
    {
        while (continueJump)
        {
            yield return new WaitForSeconds(Random.Range(randomJumpMin, randomJumpMax));
            if (continueJump && isBeast)
            {
                beastAnim.SetTrigger("beastMove");
                // The integer Range overload gives -1, 0 or 1 per axis, so the push is 50 per
                // non-zero axis in one of eight directions, or no push at all.
                GetComponent<Rigidbody2D>()
                    .AddForce(new Vector2(Random.Range(-1, 2), Random.Range(-1, 2)) * jumpForce);
            }
        }
    }
}
