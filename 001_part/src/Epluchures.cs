/*
 * Sets the Animator speed from the forward speed of the DragLinear on speedObject, from 0 at rest
 * or backward to full at 10 units/s. On start it plays a random clip at a random volume and pitch.
 * Release detaches the object, flings it with random force and torque plus a push against its up
 * direction, and destroys it one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class Epluchures : MonoBehaviour {
  public GameObject speedObject;
  internal bool isReleased = false;

  public List<AudioClip> clips;

  private float life = 1;

  private void Start() {
    var audioSource = GetComponent<AudioSource>();
    audioSource.clip = clips[Random.Range(0, clips.Count)];
    audioSource.volume = Random.Range(0.2f, 0.7f);
    audioSource.pitch = Random.Range(1.8f, 2.1f);
    audioSource.Play();
  }

  private void Update() {
    var velocity = speedObject.GetComponent<DragLinear>().velocity;
    GetComponent<Animator>().speed = Mathf.InverseLerp(0, 10, Mathf.Max(0, velocity));

    if (isReleased) {
      life -= Time.deltaTime;

      if (life <= 0) {
        Destroy(gameObject);
      }
    }
  }

  public void Release() {
    GetComponent<Rigidbody2D>().isKinematic = false;
    var rigidBody = GetComponent<Rigidbody2D>();
    rigidBody.AddForce(Random.insideUnitCircle * 300f);
    rigidBody.AddForce(transform.up * -400f);
    rigidBody.AddTorque(Random.Range(-200, 200));
    GetComponent<Animator>().enabled = false;
    isReleased = true;
    transform.SetParent(null);
  }
}
