using RecipeState = RecipeStep;
using UnityEngine;

/// <summary>
/// Holds the state of the current game session.
/// </summary>
public class GameState : MonoBehaviour
{
    public static GameState instance;

	public RecipeSteps recipe;
	public float maxTime;
	public float currentTimePassed;
	public bool isSessionStarted;
	public bool isPaused;
	public bool isGameLost;

	public RecipeState currentStep;

	public int grilledBananaCount;

	/// <summary>
	/// Whether we already changed this end scene or not
	/// </summary>
	public bool endSceneRestartObjectsDisplayed;

	/// <summary>
	/// In seconds
	/// </summary>
	public float timeSinceEnd => Mathf.Max(0, currentTimePassed - maxTime);

	/// <summary>
	/// In percent `[0..1]`.
	/// </summary>
	public float timeProgress => isSessionStarted ? Mathf.Clamp01(currentTimePassed / maxTime) : 0;

	void Awake()
	{
		instance = this;
	}

    void Update()
    {
        // Control timescale with pause
        Time.timeScale = isPaused ? 0 : 1;
    }
	public void ResetState()
	{
		isSessionStarted = false;
		isPaused = false;
	}

	public void StartGame()
	{
		currentTimePassed = 0;
		isPaused = false;
		isSessionStarted = true;
		grilledBananaCount = 0;
	}

	/// <summary>
	/// Returns the count of remaining tasks there are, as if we were done with the current one.
	/// E.g. if we're on the last step for preparing the food, it would return 1.
	/// </summary>
	public int GetRemainingStepCount()
	{
		int currentIndex = recipe.steps.IndexOf(currentStep);
		// If currentStep is not in the list, IndexOf returns -1 and this yields the full step
		// count.
		int stepsLeftCount = recipe.steps.Count - currentIndex - 1;
		return stepsLeftCount;
	}

	public RecipeState GetCurrentStep()
	{
		return currentStep;
	}

	public RecipeState GetNextStep()
	{
		int currentIndex = recipe.steps.IndexOf(currentStep);
		// Null both for an unknown current step and for the last step.
		if (currentIndex < 0 || currentIndex >= recipe.steps.Count - 1)
		{
			return null;
		}
		return recipe.steps[currentIndex + 1];
	}
}
