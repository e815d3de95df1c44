/*
 * Collects a transform and all its descendants whose tag is in the given list, searching
 * recursively.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TransformExtensions
{
    public static List<Transform> FindChildrenByTag(this Transform transform, params string[] tags)
    {
        List<Transform> list = new List<Transform>();
        // Children are gathered before the transform itself, so deeper matches come first: a
        // tagged root with a tagged child yields [child, root].
        foreach (Transform child in transform.Cast<Transform>().ToList())
        {
            list.AddRange(child.FindChildrenByTag(tags));
        }
        if (tags.Any(tag => tag == transform.tag))
        {
            list.Add(transform);
        }
        return list;
    }

    public static List<GameObject> FindChildrenByTag(this GameObject gameObject, params string[] tags)
    {
        return gameObject.transform
            .FindChildrenByTag(tags)
            .Select(tran => tran.gameObject)
            .Where(gameOb => gameOb != null)
            .ToList();
    }
}
