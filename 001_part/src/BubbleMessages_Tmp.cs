/*
 * Holds a bubble message paired with a click callback, and two modes for clearing bubbles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System;

[System.Serializable]
public struct BubbleButtonData
{
    public BubbleMessage msg;
    public Action action;
}

public enum BubbleClearMode
{
    LeavePersistent,
    ClearAll
}
