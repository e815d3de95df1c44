using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class WinScreenTests
{
    FinishState food;
    GameObject wave, restart, dialog, finished, launched, bookButton;
    PlayableDirector director;
    Button back;

    void Start(Action prefs = null)
    {
        World.StartIn("EndWin", () => { prefs?.Invoke(); prefs = null; Build(); });
        Host.Frame();
    }

    void Build()
    {
        food = new GameObject("food").AddComponent<FinishState>();
        restart = new GameObject("restart");
        director = restart.AddComponent<PlayableDirector>();
        director.playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        ((TimelineAsset)director.playableAsset).duration = 2;
        var after = new GameObject("after").AddComponent<EnableObjectAfterDonate>();
        (after.foodToFinish, after.targetObj) = (food.gameObject, restart);

        var book = new GameObject("bookScript").AddComponent<OpenRecipeBook>();
        bookButton = World.Make("book", Vector3.zero, null, typeof(SpriteButton), typeof(Animator), typeof(BoxCollider2D));
        var container = new GameObject("pages");
        back = container.AddComponent<Button>();
        (book.button, book.container, book.openSound, book.closeSound) = (bookButton, container, World.Sound(), World.Sound());
        container.AddComponent<arrowBack>().recipeBook = book;
        container.SetActive(false);
        var w = new GameObject("waveScript").AddComponent<EnableWaveToDonate>();
        (w.recipeBook, w.foodToFinish, w.targetObject) = (book, food.gameObject, wave = new GameObject("wave"));

        new GameObject("f").AddComponent<EnableObjectIfGameFinished>().targetObject = finished = new GameObject("finished");
        new GameObject("l").AddComponent<EnableObjectAfterFirstLaunch>().targetObject = launched = new GameObject("launched");
        dialog = new GameObject("dialog");
        var d = dialog.AddComponent<UI_EndWinRestartDialog>();
        (d.restartMsg, d.restartButtonCancelMsg, d.restartButtonOkMsg) = (World.Message("restart?"), World.Message("Cancel"), World.Message("OK"));
        dialog.SetActive(false);
    }

    static Button[] BubbleButtons => BubbleMessages.instance.bubble.GetComponentsInChildren<Button>();

    void Finish()
    {
        food.isFinished = true;
        Host.Frame();
    }

    [Fact]
    public void DonatedWinShowsRestartObjectsAndTheirDialogRestarts()
    {
        Start(() => (PersistentData.HasDonated, PersistentData.GameWasFinished) = (true, true));
        Assert.True(finished.activeSelf);
        Assert.False(launched.activeSelf);
        Assert.False(restart.activeSelf);
        Finish();
        Assert.True(restart.activeSelf);
        Assert.False(wave.activeSelf);
        Host.Run(1);
        Assert.InRange(director.time, 0.9, 1.1);

        dialog.SetActive(true);
        Host.Frame();
        Assert.Equal("restart?", BubbleMessages.instance.text.text);
        Assert.Equal(new[] { "Cancel", "OK" }, Array.ConvertAll(BubbleButtons, b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        BubbleButtons[0].onClick.Invoke();
        Host.Frame();
        Assert.False(dialog.activeSelf);
        Assert.False(BubbleMessages.instance.bubble.activeSelf);
        dialog.SetActive(true);
        Host.Frame();
        BubbleButtons[1].onClick.Invoke();
        Host.Run(0.1f);
        Assert.Equal("StartCuisine", GameSceneManager.instance.currentSceneName);
    }

    [Fact]
    public void RestartObjectsWaitForTheDonationScreenAndSkipTheirTimelineLater()
    {
        Start();
        Finish();
        Assert.False(restart.activeSelf);
        PersistentData.HasSeenWinScreenDonationScreen = true;
        Host.Frame();
        Assert.True(restart.activeSelf);
        Assert.True(director.time < 0.1);
        World.Load("Donate");
        World.Load("EndWin");
        Finish();
        Assert.Equal(2, director.time);
    }

    [Fact]
    public void WaveFollowsDonationBookAndFood()
    {
        Start(() => PlatformConfig.instance.isDonatePossible = false);
        Finish();
        Assert.False(wave.activeSelf);
        PlatformConfig.instance.isDonatePossible = true;
        Host.Frame();
        Assert.True(wave.activeSelf);

        PersistentData.HasSeenWinScreenDonationScreen = true;
        Host.Frame();
        Assert.False(wave.activeSelf);
        World.Tap(bookButton.transform.position);
        Host.Run(0.6f);
        back.onClick.Invoke();
        Host.Frame();
        Assert.True(wave.activeSelf);

        World.Load("Donate");
        World.Load("EndWin");
        Host.Frame();
        Assert.True(wave.activeSelf);
    }
}
