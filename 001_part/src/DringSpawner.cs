/*
 * On each interval, spawns a prefab instance as a child at a random point inside its own
 * RectTransform, tilted by a random angle, and keeps it in objects. The clicked flag is set from
 * outside by spawned DringScript instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class DringSpawner : MonoBehaviour
{
    private float timeUntilNextSpawn = 0;
    public float timeInterval = 1;

    public GameObject prefab;
    internal List<GameObject> objects = new List<GameObject>();

    internal bool clicked;

    // Update is called once per frame
    void Update()
    {
        // The timer starts at zero, so the first object appears on the first frame.
        timeUntilNextSpawn -= Time.deltaTime;
        if (timeUntilNextSpawn <= 0)
        {
            var rect = (transform as RectTransform).rect;

            // Range with int arguments excludes its maximum, so the tilt is a whole degree from
            // -30 to 29.
            var newObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-30, 30))), transform);
            (newObject.transform as RectTransform).anchoredPosition = new Vector3(UnityEngine.Random.Range(rect.xMin, rect.xMax), UnityEngine.Random.Range(rect.yMin, rect.yMax), 0);

            objects.Add(newObject);

            timeUntilNextSpawn = timeInterval;
        }
    }
}
