/*
 * Opens the door once the handle is unlocked and back in Released. The handle stays active only
 * while the door is Closed, so it can't be used while the door moves or stands open.
 */
using UnityEngine;

public class DoorOpener : MonoBehaviour {
  public GameObject doorObj;
  public GameObject doorHandleObj;

  private void Update() {
    var doorHandle = doorHandleObj.GetComponent<DoorHandle>();
    var handlePointerEvent = doorHandle;

    var door = doorObj.GetComponent<Door>();
    if (doorHandle.isUnlocked && handlePointerEvent.fsm.currentState == DoorHandle.State.Released) {
      door.isOpen = true;
    }

    var shouldHandlePointerEventBeEnabled =
      door.fsm.currentState == Door.State.Closed;
    if (handlePointerEvent.gameObject.activeSelf != shouldHandlePointerEventBeEnabled) {
      handlePointerEvent.gameObject.SetActive(shouldHandlePointerEventBeEnabled);
    }
  }
}
