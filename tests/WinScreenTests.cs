/*
 * Builds the EndWin screen: a finishable dish, a restart object that holds a two-second timeline,
 * a recipe book with a back button, a wave, markers for a finished game and a first launch, and a
 * restart dialog. Start lets a test set persistent flags inside the scene builder, before Build
 * makes the objects. The tests check which objects show as the finish, donation, book and platform
 * flags change, and the dialog's answers.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Host;
using static World;

public class WinScreenTests
{
    FinishState food;
    GameObject wave, restart, dialog, finished, launched;
    PlayableDirector director;
    Button back;

    void Start(Action prefs = null)
    {
        // The prefs are applied once and then cleared, so later loads of EndWin build without
        // reapplying them.
        StartIn("EndWin", () => { prefs?.Invoke(); prefs = null; Build(); });
        Frame();
    }

    void Build()
    {
        food = new GameObject().AddComponent<FinishState>();
        director = (restart = new GameObject()).AddComponent<PlayableDirector>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        (director.playableAsset, timeline.duration) = (timeline, 2);
        var after = new GameObject().AddComponent<EnableObjectAfterDonate>();
        (after.foodToFinish, after.targetObj) = (food.gameObject, restart);
        var book = new GameObject().AddComponent<OpenRecipeBook>();
        var pages = new GameObject();
        back = pages.AddComponent<Button>();
        (book.button, book.container, book.openSound, book.closeSound) =
            (Make("book", Vector3.zero, null, typeof(SpriteButton), typeof(Animator), typeof(BoxCollider2D)), pages, Sound(), Sound());
        pages.AddComponent<arrowBack>().recipeBook = book;
        pages.SetActive(false);
        var w = new GameObject().AddComponent<EnableWaveToDonate>();
        (w.recipeBook, w.foodToFinish, w.targetObject) = (book, food.gameObject, wave = new GameObject());
        new GameObject().AddComponent<EnableObjectIfGameFinished>().targetObject = finished = new GameObject();
        new GameObject().AddComponent<EnableObjectAfterFirstLaunch>().targetObject = launched = new GameObject();
        var d = (dialog = new GameObject()).AddComponent<UI_EndWinRestartDialog>();
        (d.restartMsg, d.restartButtonCancelMsg, d.restartButtonOkMsg) = (Message("restart?"), Message("Cancel"), Message("OK"));
        dialog.SetActive(false);
    }

    static Button Answer(int i)
    {
        Frame();
        // The frame lets the bubble build its buttons; index 0 answers cancel and index 1 answers
        // OK.
        return BubbleMessages.instance.bubble.GetComponentsInChildren<Button>()[i];
    }

    /// <summary>
    /// The frame lets the objects that watch the dish react to the new flag.
    /// </summary>
    void Finish()
    {
        food.isFinished = true;
        Frame();
    }

    [Fact]
    public void DonatedWinShowsRestartAndItsDialog()
    {
        Start(() => (PersistentData.HasDonated, PersistentData.GameWasFinished) = (true, true));
        // With both flags set before Build, the finished marker shows, the first-launch marker
        // does not, and restart waits until the dish is finished.
        Assert.True(finished.activeSelf && !launched.activeSelf && !restart.activeSelf);
        Finish();
        Assert.True(restart.activeSelf && !wave.activeSelf);
        Run(1);
        Assert.InRange(director.time, 0.9, 1.1);
        dialog.SetActive(true);
        var cancel = Answer(0);
        Assert.Equal("restart?", BubbleMessages.instance.text.text);
        cancel.onClick.Invoke();
        Frame();
        Assert.False(dialog.activeSelf || BubbleMessages.instance.bubble.activeSelf);
        dialog.SetActive(true);
        Answer(1).onClick.Invoke();
        Run(0.1f);
        Assert.Equal("StartCuisine", GameSceneManager.instance.currentSceneName);
    }

    [Fact]
    public void WaveAndRestartFollowDonationBookAndVisits()
    {
        Start();
        Finish();
        Assert.True(wave.activeSelf && !restart.activeSelf);
        PersistentData.HasSeenWinScreenDonationScreen = true;
        Frame();
        // Once the donation screen has been seen, the restart object replaces the wave.
        Assert.True(restart.activeSelf && !wave.activeSelf);
        Tap(Vector3.zero);
        Run(0.6f);
        // The book at the origin opens with a tap; after 0.6 s, the back button closes it and the
        // wave returns.
        back.onClick.Invoke();
        Frame();
        Assert.True(wave.activeSelf);
        Load("Donate");
        Load("EndWin");
        Finish();
        Assert.True(wave.activeSelf && director.time == 2);
        PlatformConfig.instance.isDonatePossible = false;
        Load("Donate");
        Load("EndWin");
        Frame();
        // With donation impossible, the wave stays hidden after the Donate round trip.
        Assert.False(wave.activeSelf);
    }
}
