using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recipe: its steps in play order.
/// </summary>
public class RecipeSteps : ScriptableObject
{
	public List<RecipeStep> steps = new List<RecipeStep>();

	/// <summary>
	/// Null when no step has that scene.
	/// </summary>
	public RecipeStep FindStepWithSceneName(string sceneName)
	{
		return steps.Find(step => step.sceneName == sceneName);
	}
}
