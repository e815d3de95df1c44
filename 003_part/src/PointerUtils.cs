/*
 * Returns the first clickable UI object under a screen point by raycasting through the current
 * EventSystem, reusing one static pointer and hit list across calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public static class PointerUtils
{
	static List<RaycastResult> hits = new List<RaycastResult>();
	static PointerEventData pointer;

    /// <summary>
    /// Get clickable UI element at screen position. Return null if there is none.
    /// </summary>
	public static GameObject GetClickableUIElementAtScreenPos(Vector2 screenPos)
	{
		if(pointer == null)
		{
			pointer = new PointerEventData(EventSystem.current);
		}

		pointer.position = screenPos;

		EventSystem.current.RaycastAll(pointer, hits);

		for(int i = 0; i < hits.Count; i++)
		{
			// An interactable Selectable on the hit or a parent is returned first; otherwise an
			// enabled IClickable on the hit itself; disabled ones are skipped.
			var selectable = hits [i].gameObject.GetComponentInParent<Selectable> ();

			if (selectable && selectable.interactable)
			{
				return selectable.gameObject;
			}

			IClickable clickable;

			if (hits [i].gameObject.TryGetComponent<IClickable>(out clickable))
			{
				if (!clickable.enabled)
					continue;

				return hits [i].gameObject;
			}
		}

		return null;
	}

}
