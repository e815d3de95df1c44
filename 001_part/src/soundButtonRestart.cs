/*
 * Two methods play the create sound and the press sound through AudioSystem on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class soundButtonRestart : MonoBehaviour {
  public SoundDefinition createSound;
  public SoundDefinition pressSound;

  public void SonPosey() {
    AudioSystem.Play(createSound, gameObject);
  }

  public void SonClickey() {
    AudioSystem.Play(pressSound, gameObject);
  }
}
