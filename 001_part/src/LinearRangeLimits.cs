/*
 * Stores a range's min and max along local x and draws that segment as a gizmo when selected.
 */
using UnityEngine;

public class LinearRangeLimits : MonoBehaviour {
  public float min = 0;
  public float max = 1;

  private void OnDrawGizmosSelected() {
    Gizmos.matrix = transform.localToWorldMatrix;
    Gizmos.DrawLine(Vector2.right * min, Vector2.right * max);
  }
}
