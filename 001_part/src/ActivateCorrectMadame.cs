/*
 * Keeps one randomly chosen child active at start and deactivates the rest; Random.Range(0, 3)
 * gives 0, 1 or 2.
 */
using UnityEngine;

public class ActivateCorrectMadame : MonoBehaviour {
  void Start() {
    var randIndex = Mathf.Round(Random.Range(0, 3));
    var children = GetComponentsInChildren<SpriteRenderer>();
    var index = 0;
    foreach (Transform childTransform in transform) {
      if (index != randIndex) {
        childTransform.gameObject.SetActive(false);
      }

      index++;
    }
  }
}
