/*
 * Keeps one unreleased Epluchures child, cloning the hidden template with a random animator id 0
 * to 2. A new clone is made once the current one is released or destroyed.
 */
using UnityEngine;

public class EpluchuresInstantiator : MonoBehaviour {
  public GameObject prefab;
  private GameObject activeEpluchure = null;

  private void Start() {
    prefab.SetActive(false);
  }

  private void Update() {
    if (activeEpluchure) {
      var epluchures = activeEpluchure.GetComponent<Epluchures>();
      if (!epluchures.isReleased) {
        return;
      }
    }

    var epluchureObj =
      Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, transform);
    epluchureObj.SetActive(true);

    epluchureObj.GetComponent<Animator>().SetInteger("id", Random.Range(0, 3));

    activeEpluchure = epluchureObj;
  }
}
