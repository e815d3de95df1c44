/*
 * Fires the parent Animator's trigger on pointer down and the release trigger on pointer up or
 * out, each with an optional sound. An object named exactly top also pokes itself forever: down,
 * up 0.2 s later, then a random pause.
 */
using System.Collections;
using UnityEngine;

public class RollSqweeshScript : MonoBehaviour, ICustomPointerUpEvent,
                                 ICustomPointerDownEvent, ICustomPointerOutEvent {
  private Animator anim;
  public string triggerName;

  public float minRangeWaitingTime = 5f;
  public float maxRangeWaitingTime = 20f;

  public SoundDefinition soundDown;
  public SoundDefinition soundUp;

  // Start is called before the first frame update
  void Start() {
    anim = transform.parent.gameObject.GetComponent<Animator>();
    var thisName = this.gameObject.name;
    if (thisName == "top") {
      StartCoroutine(tickle());
    }
  }

  private IEnumerator tickle() {
    while (true) {
      Down();
      yield return new WaitForSeconds(0.2f);
      Up();
      // With the default values, the pause lasts between 5 and 20 s.
      float waitingTime = Random.Range(minRangeWaitingTime, maxRangeWaitingTime);
      yield return new WaitForSeconds(waitingTime);
    }
  }

  void ICustomPointerDownEvent.OnPointerDown(InputHandle handle) {
    Down();
  }

  void ICustomPointerUpEvent.OnPointerUp(InputHandle handle) {
    Up();
  }

  void ICustomPointerOutEvent.OnPointerOut(InputHandle handle) {
    Up();
  }

  private void Down() {
    anim.SetTrigger(triggerName);
    if (soundDown) {
      AudioSystem.Play(soundDown, this.gameObject);
    }
  }

  private void Up() {
    anim.SetTrigger("release");
    if (soundUp) {
      AudioSystem.Play(soundUp, this.gameObject);
    }
  }
}
