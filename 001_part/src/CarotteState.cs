/*
 * Runs a two-sided drag sequence through a state machine. After the animator reaches idle_front, a
 * peeler is spawned at the range minimum, and dragging it pushes maskObj along the LinearRange.
 * When the mask reaches the maximum, the turn trigger fires, the mask resets and a second peeler
 * handles the back side. After that, the finish animation plays and FinishState is flagged. Update
 * first chooses a target from animator and mask positions, then reacts to an actual change with
 * exit and entry actions.
 */
using UnityEngine;

public class CarotteState : MonoBehaviour {
  public enum State {
    Uninitialized,
    FirstSide,
    SecondSide,
    Leaving,
    ChangingSide,
    WaitingForEnter,
    Left,
  }

  public Animator myAnimator;
  public GameObject maskObj;
  public GameObject peelerPrefab;
  public GameObject peelerObj;

  public FSM<State> fsm;
  public TaskMessageSequence tasks;

  private void Start() {
  }

  private void Update() {
    var linearRange = GetComponent<LinearRange>();
    var linearRangeLimits = GetComponent<LinearRangeLimits>();

    switch (fsm.currentState) {
      case State.Uninitialized:
        fsm.SetTarget(State.WaitingForEnter);
        break;
      case State.WaitingForEnter:
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle_front")) {
          break;
        }

        fsm.SetTarget(State.FirstSide);
        break;
      case State.FirstSide: {
        var maskPos = linearRange.WorldToLinearPos(maskObj.transform.position);
        // Task 0 finishes on the first bit of mask progress past min, and the call repeats on
        // every FirstSide frame after that.
        if (maskPos > linearRangeLimits.min) {
          tasks.FinishTask(0);
        }

        if (maskPos < linearRangeLimits.max) {
          break;
        }

        fsm.SetTarget(State.ChangingSide);
        break;
      }
      case State.ChangingSide:
        ResetMask();
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle_back")) {
          break;
        }

        fsm.SetTarget(State.SecondSide);
        break;
      case State.SecondSide: {
        var maskPos = linearRange.WorldToLinearPos(maskObj.transform.position);
        if (maskPos < linearRangeLimits.max) {
          break;
        }

        fsm.SetTarget(State.Leaving);
        break;
      }
      case State.Leaving:
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("left")) {
          break;
        }

        fsm.SetTarget(State.Left);
        break;
      case State.Left:
        break;
      default:
        throw new System.ArgumentOutOfRangeException();
    }

    // Exit actions run before entry actions, so the side's peeler is thrown away before another is
    // created and CreatePeeler never meets an existing one.
    if (fsm.UpdateAndChange(out var prevState, out var newState)) {
      switch (prevState) {
        case State.FirstSide:
        case State.SecondSide:
          DestroyPeeler();
          break;
        default:
          break;
      }

      switch (newState) {
        case State.Uninitialized:
          break;
        case State.WaitingForEnter:
          ResetMask();
          break;
        case State.FirstSide:
          CreatePeeler();
          break;
        case State.ChangingSide:
          myAnimator.SetTrigger("turn");
          break;
        case State.SecondSide:
          CreatePeeler();
          break;
        case State.Leaving:
          myAnimator.SetTrigger("finish");
          break;
        case State.Left:
          GetComponent<FinishState>().isFinished = true;
          break;
      }
    }

    // The mask only moves toward max, to the larger of its own and the peeler's linear position.
    // For example, a mask at 0.4 with the peeler at 0.3 stays at 0.4, and a peeler at 0.6 moves it
    // to 0.6.
    if (peelerObj) {
      var peelerPos = linearRange.WorldToLinearPos(peelerObj.transform.position);

      peelerPos = Mathf.Max(
        linearRange.WorldToLinearPos(maskObj.transform.position),
        peelerPos);
      maskObj.transform.position = linearRange.LinearToWorldPos(peelerPos);
    }
  }

  /// <summary>
  /// Puts the mask at the min limit, converted to world space by the LinearRange component.
  /// </summary>
  private void ResetMask() {
    var linearRangeLimits = GetComponent<LinearRange>();
    var linearRange = GetComponent<LinearRangeLimits>();
    maskObj.transform.position = linearRangeLimits.LinearToWorldPos(linearRange.min);
  }

  /// <summary>
  /// Spawns the peeler as a child at the range minimum and links its DragLinear to this range; it
  /// throws if a peeler already exists.
  /// </summary>
  private void CreatePeeler() {
    if (peelerObj) {
      throw new UnityEngine.UnityException("Peeler already exists");
    }

    var linearRange = gameObject.GetComponent<LinearRange>();
    var linearRangeLimits = gameObject.GetComponent<LinearRangeLimits>();
    var startPos = linearRange.LinearToWorldPos(linearRangeLimits.min);

    peelerObj =
      Instantiate(peelerPrefab, startPos, transform.rotation, transform);
    peelerObj.GetComponent<DragLinear>().linearRangeObj = gameObject;
  }

  /// <summary>
  /// Hands the peeler to physics instead of removing it at once. It is destroyed two seconds later,
  /// while peelerObj is cleared immediately so a new one can be made.
  /// </summary>
  private void DestroyPeeler() {
    if (!peelerObj) {
      return;
    }

    var rigidBody = peelerObj.GetComponent<Rigidbody2D>();

    var drag = peelerObj.GetComponent<DragLinear>();
    peelerObj.GetComponent<CursorGrab>().enabled = false;
    var linearRangeObj = drag.linearRangeObj;
    var linearRange = linearRangeObj.GetComponent<LinearRange>();

    rigidBody.isKinematic = false;
    // The drag's velocity is read before the next line disables it, because DragLinear's OnDisable
    // zeroes velocity.
    rigidBody.velocity = linearRange.LinearToWorldDirection(drag.velocity);
    drag.enabled = false;
    rigidBody.AddTorque(peelerObj.transform.localRotation.z < 0 ? 200 : -200);

    StartCoroutine(DestroyObjDelayed(peelerObj));
    peelerObj = null;
  }

  private System.Collections.IEnumerator DestroyObjDelayed(GameObject obj) {
    yield return new WaitForSeconds(2.0f);
    Destroy(obj);
  }
}
