/*
 * Recycles GameObjects instead of instantiating one per use: idle objects sit inactive in pool,
 * handed-out ones are tracked in activeFromPool, and Destroy moves an object back.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SimpleGameObjectPool
{
    public GameObject prefab;
    public Transform containerTransform;
    public string instanceName = "instance";
    List<GameObject> activeFromPool = new List<GameObject>();
    List<GameObject> pool = new List<GameObject>();

    public GameObject CreateDisabled()
    {
        return CreateDisabled(containerTransform);
    }

    public GameObject CreateDisabled(Transform parent)
    {
        // The pool grows by one when it is empty, so requests beyond the pre-filled count still
        // succeed.
        if (pool.Count == 0)
            CreateInstanceInPool();

        var instance = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        activeFromPool.Add(instance);
        instance.transform.SetParent(parent);
        return instance;
    }

    public void DestroyAllActive()
    {
        // Walks backwards because each Destroy swaps and removes an entry of activeFromPool.
        for (int i = activeFromPool.Count - 1; i >= 0; i--)
        {
            Destroy(activeFromPool[i]);
        }
    }

    public void Destroy(GameObject obj)
    {
        obj.gameObject.SetActive(false);
        // Returned objects are reparented to the container, undoing any parent set by
        // CreateDisabled.
        obj.transform.SetParent(containerTransform);
        ListUtils.RemoveBySwap(activeFromPool, obj);
        pool.Add(obj);
    }

    public void CreateInstanceInPool()
    {
        var instance = GameObject.Instantiate(prefab, containerTransform);
        instance.name = string.Format("{0} {1}", instanceName, pool.Count);
        instance.SetActive(false);
        pool.Add(instance);
    }

    public void CreateInstancesInPool(int count)
    {
        for (int i = 0; i < count; i++)
            CreateInstanceInPool();
    }
}
