using UnityEngine;

public class RecipeStep : ScriptableObject
{
	public string sceneName;

	/// <summary>
	/// The scene a won step goes to.
	/// </summary>
	public GameScene successScene;

	public Sprite bookSprite;
	public int crossCount;
}
