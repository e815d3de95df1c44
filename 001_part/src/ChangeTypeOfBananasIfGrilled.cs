/*
 * At start, shows bananasBurned if GameState has at least one grilled banana, otherwise
 * bananasGood, leaving exactly one of them active.
 */
using UnityEngine;

public class ChangeTypeOfBananasIfGrilled : MonoBehaviour {
  public GameObject bananasGood;
  public GameObject bananasBurned;

  private void Start() {
    if (GameState.instance.grilledBananaCount > 0) {
      bananasGood.SetActive(false);
      bananasBurned.SetActive(true);
    } else {
      bananasGood.SetActive(true);
      bananasBurned.SetActive(false);
    }
  }
}
