/*
 * LateUpdate runs after the door's Update has moved its FSM. On a change it plays the open sound
 * entering Opening and the close sound entering Closed.
 */
using UnityEngine;

public class DoorSound : MonoBehaviour {
  public SoundDefinition openSound;
  public SoundDefinition closeSound;

  private void LateUpdate() {
    var door = GetComponent<Door>();
    if (door.fsm.hasChangedState) {
      switch (door.fsm.currentState) {
        case Door.State.Open:
          break;
        case Door.State.Opening:
          AudioSystem.Play(openSound, gameObject);
          break;
        case Door.State.Closed:
          AudioSystem.Play(closeSound, gameObject);
          break;
        case Door.State.Closing:
          break;
        default:
          break;
      }
    }
  }
}
