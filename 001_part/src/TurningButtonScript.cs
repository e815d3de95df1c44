using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// A wheel dragged backwards from 359 toward 0 degrees. Masks switch on as it sweeps past them, and
/// the last mask ends the puzzle.
/// </summary>
public class TurningButtonScript : MonoBehaviour, ICustomPointerGrabEvent
{
    private float currentAngle = 359f;
    private float angleGoal = 359f;

    public SpriteMask lastMask;
    public GameObject masks;
    private float angleOffset;
    private bool finished;
    public GameObject touteEclaboussures;

    public SoundDefinition rewindSound;
    public SoundDefinition completeSound;


    public bool grabEnabled { get; } = true;
    public bool grabOnPressed { get; } = true;


    private void FixedUpdate()
    {

        // The wheel only ever turns toward smaller angles.
        if (angleGoal < currentAngle)
        {
            // continuing real-time stuff after this point
            currentAngle = Mathf.MoveTowards(currentAngle, angleGoal, 11);

            for (int i = 0; i < masks.transform.childCount; i++) // iterate on masks
            {

                var child = masks.transform.GetChild(i);
                SpriteMask sprMask = child.gameObject.GetComponent<SpriteMask>();

                // check if the mask is not enabled
                if (!sprMask.enabled)
                {

                    // Swapping x and y gives the child's angle measured from up. A child at (0,1)
                    // gives 0, and one at (-1,0) gives 90.
                    float newX = child.localPosition.y;
                    float newY = child.localPosition.x;
                    float a = Mathf.Atan2(newX, newY)
                              * Mathf.Rad2Deg
                              - 90f;

                    // Wraps the angle into 0..360. For example, a child at (1,0) gives -90, which
                    // becomes 270.
                    if (a < 0)
                    {
                        a += 360f;
                    }

                    // A mask turns on once, when the wheel angle drops below its angle. Each one
                    // plays the rewind sound.
                    if (a > currentAngle)
                    {

                        sprMask.enabled = true; // activate mask

                        AudioSystem.Play(rewindSound, gameObject);
                    }
                }
            }
        }
    }

    void Update()
    {
        // mask enable -> rotate the wheel to the beginning, restart the game
        if (lastMask.enabled && !finished)
        {
            // Snapping to 0 leaves no lower goal, so FixedUpdate stops moving the wheel.
            currentAngle = 0;

            foreach (Transform child in touteEclaboussures.transform)
            {
                Animator anim = child.GetComponent<Animator>();
                anim.SetTrigger("feedbackTrigger");
            }

            AudioSystem.Play(completeSound, gameObject);

            // start timer that will switch to next scene
            StartCoroutine(StartNextScene());

            // Setting finished makes this block, and any further grabs, run only once.
            finished = true;
        }

        transform.rotation = Quaternion.Euler(0, 0, currentAngle); // update the rotation of the wheel!
    }

    private float GetMouseAngle(Vector2 mouseWorldPos)
    {
        // during drag, read mouse position and move by delta
        Vector3 vecToMouse = mouseWorldPos - (Vector2)transform.position;
        return Mathf.Atan2(vecToMouse.y, vecToMouse.x)
               * Mathf.Rad2Deg;  // calculate angle for certain position
    }

    private IEnumerator StartNextScene()
    {
        // The delay lets the splash feedback and the complete sound play out.
        yield return new WaitForSeconds(2f);
        // restart the game

        PersistentData.GameWasStarted = true;
        GameState.instance.StartGame();
        // Restarts the run from the first recipe step.
        GameSceneManager.instance.LoadScene(GameState.instance.recipe.steps[0].sceneName);
    }


    public void OnStartGrab(InputHandle handle)
    {
        if (finished)
            return;

        // reset rotation value towards goal
        angleGoal = currentAngle;
        // The offset keeps the wheel from jumping to the pointer's angle when the grab starts.
        angleOffset = Mathf.DeltaAngle(GetMouseAngle(handle.position), angleGoal);
    }

    public void OnUpdateGrab(InputHandle handle)
    {
        if (finished)
            return;

        float mouseAngle = GetMouseAngle(handle.position) + angleOffset;

        // Only accept positive clockwise angle differences below 60 degrees
        float angleDelta = Mathf.DeltaAngle(angleGoal, mouseAngle);
        // Only backward moves under 60 degrees per update count. Forward moves and large jumps are
        // ignored.
        if (angleDelta > -60f && angleDelta < 0f)
        {
            angleGoal += angleDelta;
            // The clamp keeps the goal within 0..360.
            angleGoal = Mathf.Clamp(angleGoal, 0, 360f);
        }
    }

    public void OnEndGrab(InputHandle handle)
    {
    }
}
