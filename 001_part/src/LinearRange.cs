using UnityEngine;

/// <summary>Negative X is left, positive X is right</summary>
public class LinearRange : MonoBehaviour {
  /// <summary>Projects onto the range, and calcs the offset from origin.</summary>
  public float WorldToLinearPos(Vector3 worldPos) {
    // Only the local x is kept, so points off the line are projected onto it.
    return transform.InverseTransformPoint(worldPos).x;
  }

  /// <summary>dir.x = local right, dir.y = local up</summary>
  public Vector2 WorldToLocalPos(Vector3 worldPos) {
    return transform.InverseTransformPoint(worldPos);
  }

  public Vector3 LinearToWorldPos(float linearPos) {
    return transform.TransformPoint(new Vector3(linearPos, 0, 0));
  }

  /// <summary>Projects onto the range, and calcs the offset from origin.</summary>
  public float WorldToLinearDirection(Vector3 worldDirection) {
    return transform.InverseTransformDirection(worldDirection).x;
  }

  /// <summary>
  /// Uses the transform's rotation and scale but not its position.
  /// </summary>
  public Vector2 LinearToWorldDirection(float linearDirection) {
    return transform.TransformDirection(Vector2.right * linearDirection);
  }
}
