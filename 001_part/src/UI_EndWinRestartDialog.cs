/*
 * While active, shows a restart question in its own bubble message layer with Cancel and OK
 * buttons. Cancel deactivates this object, and OnDisable then removes the layer. OK loads the
 * StartCuisine scene. Disabling removes the layer that OnEnable created.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EndWinRestartDialog : MonoBehaviour
{
    public BubbleMessage restartMsg;
    public BubbleMessage restartButtonOkMsg;
    public BubbleMessage restartButtonCancelMsg;

    MessageLayer layer;

    void OnEnable()
    {
        layer = BubbleMessages.instance.AddLayer();

        layer.SetMessage(restartMsg);

        layer.AddButton(new BubbleButtonData() { msg = restartButtonCancelMsg, action = () =>
        {
            gameObject.SetActive(false);
        } });

        layer.AddButton(new BubbleButtonData() { msg = restartButtonOkMsg, action = () =>
        {
            GameSceneUtils.LoadScene(GameSceneManager.instance, GameScene.StartCuisine);
        } });
    }

    void OnDisable()
    {
        BubbleMessages.instance.RemoveLayer(layer);
    }
}
