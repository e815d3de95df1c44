/*
 * Starts the clip at a random point, then ties volume and pitch to the target DragLinear's speed.
 */
using UnityEngine;

public class DragLinearSound : MonoBehaviour {
  public GameObject target;

  private void Start() {
    GetComponent<SoundSource>().instance.audioSource.time = Random.Range(
      0.0f,
      GetComponent<SoundSource>().instance.audioSource.clip.length);
  }

  private void Update() {
    var drag = target.GetComponent<DragLinear>();
    var soundSource = GetComponent<SoundSource>();

    // Volume is full at 2 units/s and pitch at 5, so speed 1 gives 0.5 and 0.2. Both move toward
    // these values at 10 per second.
    var targetVolume = Mathf.InverseLerp(0, 2, Mathf.Abs(drag.velocity));
    var targetPitch = Mathf.InverseLerp(0, 5, Mathf.Abs(drag.velocity));

    soundSource.instance.normalizedVolume = Mathf.MoveTowards(
      soundSource.instance.normalizedVolume,
      targetVolume,
      Time.deltaTime * 10);

    soundSource.instance.normalizedPitch = Mathf.MoveTowards(
      soundSource.instance.normalizedPitch,
      targetPitch,
      Time.deltaTime * 10);
  }
}
