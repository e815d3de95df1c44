/*
 * Pushes isOpen to the animator each frame and makes whichever of the four named layer-0 states is
 * playing the FSM target, which other components read.
 */
using UnityEngine;

public class Door : MonoBehaviour {
  public enum State {
    Closed,
    Opening,
    Open,
    Closing,
  }
  public FSM<State> fsm;
  public bool isOpen;
  public Animator animator;

  private void Update() {
    animator.SetBool("isOpen", isOpen);

    var anim = animator.GetCurrentAnimatorStateInfo(0);


    if (anim.IsName("opening")) {
      fsm.SetTarget(State.Opening);
    }

    if (anim.IsName("closing")) {
      fsm.SetTarget(State.Closing);
    }

    if (anim.IsName("open")) {
      fsm.SetTarget(State.Open);
    }

    if (anim.IsName("closed")) {
      fsm.SetTarget(State.Closed);
    }

    fsm.UpdateAndChange();
  }
}
