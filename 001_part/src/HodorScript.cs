/*
 * Update counts time and, while no ending runs, applies the timed unlock and restart. On the frame
 * the door FSM enters Open, it starts the lose or win coroutine, chosen by GameState.isGameLost.
 */
using System.Collections;
using UnityEngine;

public class HodorScript : MonoBehaviour {
  public BubbleMessage restartButtonMsg;
  public BubbleMessage notReadyMsg;
  public BubbleMessage gameOverMsg;
  public BubbleMessage welcomeMsg;
  public Animator belhomme;

  private float time;
  private bool endSequenceStarted = false;

  /// <summary>
  /// After 20 s the handle unlocks by itself; after 30 s the scene restarts, unless an ending is
  /// running.
  /// </summary>
  private void Update() {
    var doorOpener = GetComponent<DoorOpener>();
    var door = doorOpener.doorObj.GetComponent<Door>();
    time += Time.deltaTime;

    if (time > 20.0f && !endSequenceStarted) {
      var doorHandle = doorOpener.doorHandleObj.GetComponent<DoorHandle>();
      doorHandle.isUnlocked = true;
    }

    if (time > 30.0f && !endSequenceStarted) {
      GameSceneUtils.LoadScene(GameSceneManager.instance, GameScene.StartCuisine);
      enabled = false;
    }

    // hasChangedState limits this to the frame of the change, so one ending starts per opening.
    if (door.fsm.hasChangedState && door.fsm.currentState == Door.State.Open) {
      endSequenceStarted = true;
      IEnumerator corou = GameState.instance.isGameLost ?
        EndSequenceLose() :
        EndSequenceWin();
      StartCoroutine(corou);
    }
  }

  /// <summary>
  /// Spaces its steps 0.5, 1.5 and 1 s apart, 3 s in total, before EndWin loads.
  /// </summary>
  private IEnumerator EndSequenceWin() {
    belhomme.SetTrigger("ah");
    yield return new WaitForSeconds(0.5f);
    BubbleMessages.instance.baseLayer.SetMessage(welcomeMsg);
    yield return new WaitForSeconds(1.5f);
    belhomme.SetTrigger("cool");
    yield return new WaitForSeconds(1.0f);
    GameSceneUtils.LoadScene(GameSceneManager.instance, GameScene.EndWin);
  }

  /// <summary>
  /// Waits 1 + 1.5 + 0.7 + 1.3 + 2 = 6.5 s in total before the restart button appears.
  /// </summary>
  private IEnumerator EndSequenceLose() {
    belhomme.SetTrigger("ah");
    yield return new WaitForSeconds(1f);
    BubbleMessages.instance.baseLayer.SetMessage(notReadyMsg);
    yield return new WaitForSeconds(1.5f);
    belhomme.SetTrigger("nope");

    yield return new WaitForSeconds(0.7f);
    BubbleMessages.instance.baseLayer.SetMessage(new BubbleMessageData {
      message = gameOverMsg,
      reuseExisting = true,
    });

    yield return new WaitForSeconds(1.3f);
    // DoorOpener is disabled together with closing the door, because with the handle still
    // unlocked it would set isOpen back to true on its next Update.
    var doorOpener = GetComponent<DoorOpener>();
    var door = doorOpener.doorObj.GetComponent<Door>();
    door.isOpen = false;
    doorOpener.enabled = false;

    yield return new WaitForSeconds(2f);

    var restartButton = new BubbleButtonData {
      msg = restartButtonMsg,
      action = () => {
        GameSceneUtils.LoadScene(GameSceneManager.instance, GameScene.StartCuisine);
      },
    };
    BubbleMessages.instance.baseLayer.AddButton(restartButton);
    // The ending is over; the 30 s restart may come again.
    endSequenceStarted = false;
  }
}
