using System.Collections.Generic;
using UnityEngine;

internal class SimpleGameObjectPool
{
    public string instanceName = "instance";
    public GameObject prefab;

    public Transform containerTransform;

    private List<GameObject> activeFromPool = new List<GameObject>();
    private List<GameObject> pool = new List<GameObject>();

    public GameObject CreateDisabled(Transform parent)
    {
        if (pool.Count == 0) {
            CreateInstanceInPool();
        }
        GameObject inst = pool[pool.Count - 1];
        // Removing from the end of the list keeps each take constant-time and hands back the most
        // recently returned instance first.
        pool.RemoveAt(pool.Count - 1);
        activeFromPool.Add(inst);
        inst.transform.SetParent(parent);
        return inst;
    }

    public void DestroyAllActive()
    {
        // Iterates backwards because each Destroy call swaps the removed entry with the last one
        // and shrinks the list.
        for (int i = activeFromPool.Count - 1; i >= 0; i--)
        {
            Destroy(activeFromPool[i]);
        }
    }

    public void Destroy(GameObject obj)
    {
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(containerTransform);

        // Swap-with-last removal, so the order of activeFromPool is not kept. The object must have
        // come from this pool, or IndexOf returns -1.
        int lastIndex = activeFromPool.Count - 1;
        int objIndex = activeFromPool.IndexOf(obj);
        activeFromPool[objIndex] = activeFromPool[lastIndex];
        activeFromPool.RemoveAt(lastIndex);
        
        pool.Add(obj);
    }

    public void CreateInstanceInPool()
    {
        GameObject inst = Object.Instantiate(prefab, containerTransform);
        // The suffix is the pool size at creation time. With 3 idle instances the new one is named
        // "instance 3".
        inst.name = string.Format("{0} {1}", instanceName, pool.Count);
        inst.SetActive(false);
        pool.Add(inst);
    }

    public void CreateInstancesInPool(int count)
    {
        for (int i = 0; i < count; i++)
        {
            CreateInstanceInPool();
        }
    }
}
