/*
 * At start, spawns the prefab as a child of the main camera one unit in front of it, hidden, and
 * binds its Animator to the director's first timeline track.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class GoodJobHands : MonoBehaviour
{
    public GameObject prefab;
    public PlayableDirector director;
    internal GameObject instance;

    void Start()
    {
        instance = Instantiate(
            prefab,
            Camera.main.transform.TransformPoint(new Vector3(0, 0, 1)),
            Quaternion.identity,
            Camera.main.transform);

        instance.SetActive(false);
        director.SetGenericBinding(
            (director.playableAsset as TimelineAsset).GetOutputTrack(0),
            instance.GetComponent<Animator>());
    }
}
