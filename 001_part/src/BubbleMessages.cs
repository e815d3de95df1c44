using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The startup scene's hint bubble. Messages sit on a stack of layers and only the top layer
/// shows, so a pushed empty layer hides the bubble of the layers below.
/// </summary>
public class BubbleMessages : MonoBehaviour
{
    public static BubbleMessages instance;

    /// <summary>
    /// Shown while the top layer has a message.
    /// </summary>
    public GameObject bubble;
    public TextMeshProUGUI text;
    /// <summary>
    /// Stays inactive; each button of the top layer is a clone of it.
    /// </summary>
    public Button buttonTemplate;

    public MessageLayer baseLayer;

    private readonly List<MessageLayer> layers = new List<MessageLayer>();
    private readonly List<Button> buttons = new List<Button>();
    private MessageLayer shownLayer;

    void Awake()
    {
        instance = this;
        baseLayer = new MessageLayer(this);
        layers.Add(baseLayer);
        buttonTemplate.gameObject.SetActive(false);
        Refresh();
    }

    public MessageLayer AddLayer()
    {
        var layer = new MessageLayer(this);
        layers.Add(layer);
        Refresh();
        return layer;
    }

    public void RemoveLayer(MessageLayer layer)
    {
        layers.Remove(layer);
        Refresh();
    }

    public void ClearAll(BubbleClearMode mode)
    {
        foreach (var layer in layers)
        {
            layer.ClearMessage(mode);
        }
    }

    /// <summary>
    /// Shows the top layer. The bubble opens anew (deactivated, then activated again) when the
    /// layer asked for it or when another layer came on top.
    /// </summary>
    internal void Refresh()
    {
        var top = layers[layers.Count - 1];
        if (top.reopen || top != shownLayer)
        {
            bubble.SetActive(false);
        }
        top.reopen = false;
        shownLayer = top;

        bubble.SetActive(top.message != null);
        if (top.message != null)
        {
            text.text = top.message.text;
        }

        foreach (var button in buttons)
        {
            Destroy(button.gameObject);
        }
        buttons.Clear();
        foreach (var data in top.buttons)
        {
            var button = Instantiate(buttonTemplate, buttonTemplate.transform.parent);
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<TextMeshProUGUI>().text = data.msg.text;
            button.onClick.AddListener(() => data.action());
            buttons.Add(button);
        }
    }
}

/// <summary>
/// One layer of the bubble stack: a message and its buttons.
/// </summary>
public class MessageLayer
{
    internal BubbleMessage message;
    internal readonly List<BubbleButtonData> buttons = new List<BubbleButtonData>();
    /// <summary>
    /// The bubble must open anew when this layer next shows.
    /// </summary>
    internal bool reopen;

    private readonly BubbleMessages owner;

    internal MessageLayer(BubbleMessages owner)
    {
        this.owner = owner;
    }

    public void SetMessage(BubbleMessage message)
    {
        SetMessage(new BubbleMessageData { message = message });
    }

    /// <summary>
    /// With reuseExisting the open bubble stays and only its text changes; otherwise the bubble
    /// opens anew.
    /// </summary>
    public void SetMessage(BubbleMessageData data)
    {
        message = data.message;
        reopen = !data.reuseExisting;
        owner.Refresh();
    }

    public void AddButton(BubbleButtonData button)
    {
        buttons.Add(button);
        owner.Refresh();
    }

    /// <summary>
    /// Clears the buttons and the message; LeavePersistent keeps a persistent message.
    /// </summary>
    public void ClearMessage(BubbleClearMode mode)
    {
        buttons.Clear();
        if (mode == BubbleClearMode.ClearAll || message == null || !message.persistent)
        {
            message = null;
        }
        owner.Refresh();
    }
}

[System.Serializable]
public struct BubbleMessageData
{
    public BubbleMessage message;
    public bool reuseExisting;
}
