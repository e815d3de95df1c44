using UnityEngine;

public class CameraIntroMovement : MonoBehaviour {
	public CameraDrag backgroundScript;
	public GameObject inputBlocker;
	public IntroSkipState introSkipState;

	public bool interactionEnabled { get; private set; }

	public void Start () {
		bool introPlaying = !introSkipState.introSkipped;
		// Slide in at game start
		Camera.main.GetComponent<Animator> ().enabled = introPlaying;
		SetInteractionEnabled (!introPlaying);
	}

	void Update () {
		var component = Camera.main.GetComponent<Animator> ();
		// Input stays blocked while "startcuisinecamera" is playing.
		if (component.GetCurrentAnimatorStateInfo (0).IsName ("startcuisinecamera")) {
			return;
		}

		// disable camera animator if animation is done playing
		component.enabled = false;

		// enable camera interactions when animation done
		if (!interactionEnabled) {
			SetInteractionEnabled (true);
		}
	}

	/// <summary>
	/// Shows or hides the cursor, turns camera dragging on or off, and switches the input blocker
	/// the opposite way.
	/// </summary>
	void SetInteractionEnabled (bool enabled) {
		interactionEnabled = enabled;

		Cursor.visible = enabled;
		backgroundScript.enabled = enabled;
		inputBlocker.SetActive (!enabled);
	}
}
