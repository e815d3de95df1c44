/*
 * Plays the assigned sound on this object when Event_Hello runs; Event_Done does nothing.
 */
using UnityEngine;

public class Belhomme2 : MonoBehaviour {
  public SoundDefinition sound;

  private void Event_Hello() {
    AudioSystem.Play(sound, gameObject);
  }

  private void Event_Done() { }
}
