using UnityEngine;

/// <summary>
/// Attach to a game object to tell whether the final food is ready.
/// </summary>
public class FinishState : MonoBehaviour
{
	/// <summary>
	/// Set by other components; readers poll it every frame.
	/// </summary>
	public bool isFinished;
}
