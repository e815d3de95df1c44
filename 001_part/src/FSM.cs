/*
 * Generic state machine: SetTarget queues a state and each UpdateAndChange call applies it,
 * tracking the previous state and the time spent in the current one.
 */
using System;
using UnityEngine;
[Serializable]
public struct FSM<T> where T : struct {
    [ReadOnlyProperty]
    public T currentState;

    public T prevState
	{
	    readonly get => previousStateValue;
	    private set => previousStateValue = value;
	}

	[ReadOnlyProperty]
	public float stateTime;

	T previousStateValue;
	T targetState;
	bool isChangeRequested;

	/// <summary>
	/// True if state has changed this frame, false otherwise.
    /// No dedicated variable, see <see cref="UpdateAndChange()"/>.
	/// </summary>
	public bool hasChangedState => !Equals(prevState, currentState);

	void UpdateState(float dt) {
		stateTime += dt;
	}

	public bool UpdateAndChange()
	{
		return UpdateAndChange(out _, out _);
	}

	/// <summary>
	/// On a change, returns true with the from and to states and resets stateTime; otherwise adds
	/// frame time and copies current into prevState, so hasChangedState is true only until the next
	/// call.
	/// </summary>
	public bool UpdateAndChange(out T fromState, out T toState) {
		if (!isChangeRequested) {
			fromState = default;
			toState = default;
			stateTime += Time.deltaTime;
			prevState = currentState;
			return false;
		}

		fromState = currentState;
		toState = targetState;
		prevState = currentState;
		currentState = targetState;
		stateTime = 0;

		isChangeRequested = false;
		return true;
	}

	/// <summary>
	/// A later call before the next update replaces the queued target.
	/// </summary>
	public void SetTarget(T state) {
		isChangeRequested = true;
		targetState = state;
	}
}
