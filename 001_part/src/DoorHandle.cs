/*
 * Pointer down presses the handle, and leaving it releases it. Releasing while still pressed also
 * unlocks it. Each frame, isPressed drives the animator and the FSM follows the animator states. A
 * press or release sound plays on each change of isPressed.
 */
using UnityEngine;

public class DoorHandle : MonoBehaviour, ICustomPointerUpEvent, ICustomPointerOutEvent, ICustomPointerDownEvent {
  public enum State {
    Released,
    Pressing,
    Pressed,
    Releasing
  }
  public FSM<State> fsm;

  public Animator animator;
  public bool isPressed;
  public bool isUnlocked;

  public SoundDefinition press;
  public SoundDefinition release;
  private bool lastPressed;

  private void Update() {
    animator.SetBool("isPressed", isPressed);

    // During a transition, the reported current state is the one being left. Leaving pressed
    // therefore means Releasing, and leaving released means Pressing.
    if (animator.IsInTransition(0)) {
      if (animator.GetCurrentAnimatorStateInfo(0).IsName("pressed")) {
        fsm.SetTarget(State.Releasing);
      }

      if (animator.GetCurrentAnimatorStateInfo(0).IsName("released")) {
        fsm.SetTarget(State.Pressing);
      }
    } else {
      if (animator.GetCurrentAnimatorStateInfo(0).IsName("pressed")) {
        fsm.SetTarget(State.Pressed);
      }

      if (animator.GetCurrentAnimatorStateInfo(0).IsName("released")) {
        fsm.SetTarget(State.Released);
      }
    }

    fsm.UpdateAndChange();

    if (isPressed != lastPressed) {
      if (isPressed) {
        AudioSystem.Play(press, gameObject);
      } else {
        AudioSystem.Play(release, gameObject);
      }
    }

    lastPressed = isPressed;
  }

  void ICustomPointerDownEvent.OnPointerDown(InputHandle handle) {
    isPressed = true;
  }

  void ICustomPointerOutEvent.OnPointerOut(InputHandle handle) {
    isPressed = false;
  }

  /// <summary>
  /// Unlocking needs a full press and release on the handle; leaving it first clears isPressed, so
  /// the later up does nothing.
  /// </summary>
  void ICustomPointerUpEvent.OnPointerUp(InputHandle handle) {
    if (isPressed) {
      isPressed = false;
      isUnlocked = true;
    }
  }
}
