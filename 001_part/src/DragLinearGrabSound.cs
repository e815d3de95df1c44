/*
 * Plays the grab sound on the frame the target becomes grabbed and the release sound on the frame
 * it stops, by comparing with the previous frame.
 */
using UnityEngine;

public class DragLinearGrabSound : MonoBehaviour {
  private bool prevWasGrabbed;
  public GameObject target;

  public SoundDefinition grab;
  public SoundDefinition release;

  private void Update() {
    var drag = target.GetComponent<DragLinear>();
    if (drag.isGrabbed && !prevWasGrabbed) {
      AudioSystem.Play(grab, gameObject);
    }

    if (!drag.isGrabbed && prevWasGrabbed) {
      AudioSystem.Play(release, gameObject);
    }

    prevWasGrabbed = drag.isGrabbed;
  }
}
