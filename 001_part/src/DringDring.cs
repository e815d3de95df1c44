/*
 * Rings the doorbell every interval seconds while the door is Closed, starting on the first frame,
 * and disables itself once the door leaves Closed.
 */
using UnityEngine;

public class DringDring : MonoBehaviour {
  public float interval = 2f;
  public GameObject door;
  private float timeUntilNextDring;
  public SoundDefinition doorbell;

  private void Update() {
    if (door.GetComponent<Door>().fsm.currentState != Door.State.Closed) {
      enabled = false;
    }

    timeUntilNextDring -= Time.deltaTime;
    if (timeUntilNextDring <= 0) {
      AudioSystem.Play(doorbell, gameObject);
      timeUntilNextDring = interval;
    }
  }
}
