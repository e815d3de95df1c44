/*
 * Holds a message layer from BubbleMessages for as long as this component stays enabled, and
 * removes that same layer on disable.
 */
using UnityEngine;

public class DisableBubblesWhileActive : MonoBehaviour
{
    private MessageLayer layer;
    
    private void OnEnable()
    {
        layer = BubbleMessages.instance.AddLayer();
    }

    private void OnDisable()
    {
        BubbleMessages.instance.RemoveLayer(layer);
    }
}
