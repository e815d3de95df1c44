using UnityEngine;
using UnityEngine.EventSystems;



public class ZipScript : MonoBehaviour {
    Animator rollOver;
    float height;
    new Collider2D collider;
    GameObject bottomCollider;
    Vector3 bottomColliderPos;
    public SoundDefinition wrap;
    bool soundNotYet;

    void Awake () {
        bottomCollider = GameObject.Find("bottomCollider");
        // This wakes only once the zipper is shown, after MoveIngredient has raised the bottom
        // collider, so the starting height is the one MoveIngredient took at load.
        bottomColliderPos = MoveIngredient.bottomColliderStart;
    }

    void Start () {
        soundNotYet = false;
        rollOver = GameObject.Find("rollOverSprite").GetComponent<Animator>();
        collider = GetComponent<Collider2D>();
        // Vertical size of the collider, used to map pointer height to a value from 0 to 1.
        height = Mathf.Abs(collider.bounds.min.y - collider.bounds.max.y);
    }

    void Update () {
        // 'value' is between 0.0 and 1.0, it is 0 when the mouse is at the bottom of the
        // object and 1 when at the top. We then move the zipper based on this
        // 'value'.
        var value = TouchInputManager.worldPos.y - collider.bounds.min.y;
            value = Mathf.Clamp01(value / height);

        if (value > 0.1) {
            // Runs every frame while value is above 0.1, not only once.
            FindObjectOfType<TaskMessageSequence>().FinishTask(1);
            GameObject.Find("ptitbout").GetComponent<Renderer>().enabled = false;
        }

        rollOver.Play("over_roll",-1, value);
        // The field name is inverted: when true, the sound has already played.
        if (!soundNotYet && value > 0.1f) {
            AudioSystem.Play(wrap, gameObject);
            soundNotYet = true;
        }

        // When it is at the top, the script gets disabled and the bottom
        // collider opens to enable the player to continue.
        if (value >= 0.85f) {
            // Turning off this script freezes the zipper at its last frame.
            enabled = false;
            bottomCollider.transform.position = bottomColliderPos;

            StepState.instance.success = true;
        }
    }
}
