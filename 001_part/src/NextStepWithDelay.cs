using UnityEngine;

/// <summary>
/// In a scene between two steps: when remainingTime runs out, loads the next recipe step's scene,
/// once.
/// </summary>
public class NextStepWithDelay : MonoBehaviour {
	public float remainingTime;

	bool loadRequested;

	void Update () {
		if (loadRequested) {
			return;
		}

		remainingTime -= Time.deltaTime;
		if (remainingTime <= 0) {
			loadRequested = true;
			GameSceneManager.instance.LoadScene (GameState.instance.GetNextStep ().sceneName);
		}
	}
}
