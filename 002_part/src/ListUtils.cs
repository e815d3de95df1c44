/*
 * List helpers used by the pool and by clip selection.
 */
using System.Collections.Generic;

internal static class ListUtils
{
    internal static void AddRangeNonAlloc<T>(IList<T> list, IList<T> otherList)
    {
        for (int i = 0; i < otherList.Count; i++)
            list.Add(otherList[i]);
    }

    /// <summary>
    /// Order is not kept: the last element takes obj's slot and the tail is removed, so obj must be
    /// in the list.
    /// </summary>
    internal static void RemoveBySwap<T>(IList<T> list, T obj)
    {
        list[list.IndexOf(obj)] = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
    }
}
