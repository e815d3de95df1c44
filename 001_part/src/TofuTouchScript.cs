using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tofu piece, cut by MoveKnife along its knife path.
/// </summary>
public class TofuTouchScript : MonoBehaviour
{
	public enum State
	{
		ReadyForCutting,
		Cutting,
		FinishedCutting,
		Ejected
	}

	public State state = State.ReadyForCutting;

	/// <summary>
	/// Start and end of the cut.
	/// </summary>
	public List<Transform> knifePath = new List<Transform>();

	/// <summary>
	/// How far along the knife path the cut has reached, 0 at the start and 1 at the end.
	/// </summary>
	public float cutProgress;

	/// <summary>
	/// How far before the start (and before the progress reached) a stroke may begin the cut, as a
	/// fraction of the path.
	/// </summary>
	public float startCutPadding;
}
