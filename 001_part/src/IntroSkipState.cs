/*
 * When enabled, marks the intro as skipped unless the previous scene was the Title or StartCuisine
 * scene.
 */
using UnityEngine;

public class IntroSkipState : MonoBehaviour
{
	public bool introSkipped;

	private void OnEnable()
	{
		var wasInFullGame = GameSceneManager.instance.previousSceneName ==
			GameSceneUtils.GetSceneName(GameScene.Title) ||
			GameSceneManager.instance.previousSceneName ==
			GameSceneUtils.GetSceneName(GameScene.StartCuisine);
			
		introSkipped = !wasInFullGame;
	}
}
