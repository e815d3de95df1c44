using UnityEngine;

/// <summary>
/// Supposed to incitiate the player to donate. Does that by enabling the target when all criteria are met.
/// </summary>
[DefaultExecutionOrder(2)] // After OpenRecipeBook
public class EnableWaveToDonate : MonoBehaviour
{
    public OpenRecipeBook recipeBook;
    public GameObject foodToFinish;
    public GameObject targetObject;

	// Start is called before the first frame update
	void Start()
    {
        targetObject.SetActive(false);
	}

	// Update is called once per frame
	void Update()
    {
        if (!PlatformConfig.instance.isDonatePossible)
        {
            return;
        }

        if (PersistentData.HasDonated)
        {
            return;
        }

		// Coming back from the donate scene shows the wave immediately, regardless of recipe book
		// or food state.
		bool wasJustFinished = GameSceneManager.instance.previousSceneName
			== GameSceneUtils.GetSceneName(GameScene.Donate);

        bool isReady;

	    if (wasJustFinished)
        {
			isReady = true;
        }
        else if (PersistentData.HasSeenWinScreenDonationScreen)
		{
			// After the win-screen donation prompt was seen once, the wave waits until the recipe
			// book is opened.
			isReady = recipeBook.wasOpened;
		}
		else
		{
			isReady = foodToFinish.GetComponent<FinishState>().isFinished;
		}

		// Only toggles on change, avoiding redundant activation calls each frame.
		if (targetObject.activeSelf != isReady)
		{
			targetObject.SetActive(isReady);
		}
	}
}
