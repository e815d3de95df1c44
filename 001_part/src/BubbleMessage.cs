using UnityEngine;

/// <summary>
/// Text of the hint bubble. A persistent message stays through
/// ClearMessage(BubbleClearMode.LeavePersistent).
/// </summary>
public class BubbleMessage : ScriptableObject
{
    public string text;
    public bool persistent;
}
