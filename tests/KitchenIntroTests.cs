using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class KitchenIntroTests
{
    Animator anim;
    CameraDrag drag;
    GameObject blocker, shown, intro, after;
    Button skip;

    void Build()
    {
        anim.Play("startcuisinecamera");
        var bg = World.Make("kitchen", Vector3.zero, null, typeof(BoxCollider2D), typeof(CameraDrag), typeof(RandomMoveScript));
        bg.GetComponent<BoxCollider2D>().size = new Vector2(200, 200);
        drag = bg.GetComponent<CameraDrag>();
        blocker = World.Make("blocker", new Vector3(0, 0, -1), null, typeof(BoxCollider2D));
        blocker.GetComponent<BoxCollider2D>().size = new Vector2(200, 200);
        var director = new GameObject("timeline").AddComponent<PlayableDirector>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.duration = 12;
        director.playableAsset = timeline;
        director.Play();
        intro = new GameObject("intro", typeof(IntroSkipState));
        var sw = intro.AddComponent<SwitchToObjectIfFinished>();
        sw.director = director;
        sw.targetObject = after = new GameObject("after");
        after.SetActive(false);
        var move = new GameObject("camera intro").AddComponent<CameraIntroMovement>();
        move.backgroundScript = drag;
        move.inputBlocker = blocker;
        move.introSkipState = intro.GetComponent<IntroSkipState>();
        var enabler = new GameObject("enabler").AddComponent<EnableObjectAfterCameraAnimation>();
        enabler.intro = move;
        enabler.targetObject = shown = new GameObject("shown");
        skip = new GameObject("skip", typeof(Image)).AddComponent<Button>();
        skip.gameObject.AddComponent<UISkipIntroButton>().skipState = intro.GetComponent<IntroSkipState>();
    }

    void AddAnimator() => anim = Camera.main.gameObject.AddComponent<Animator>();

    static Vector3 Cam => Camera.main.transform.position;
    static float CamX => Cam.x;

    static void Mouse(float x, bool pressed, int frames = 1)
    {
        Host.SetMouse(new Vector2(x, 540), pressed);
        for (int i = 0; i < frames; i++) Host.Frame();
    }

    static void Drag(params float[] xs)
    {
        foreach (var x in xs) Mouse(x, true);
        Mouse(xs[^1], false);
    }

    [Fact]
    public void FromTitleTheIntroPlaysThenTheKitchenDrags()
    {
        World.StartIn("StartCuisine", Build, AddAnimator);
        Drag(960, 768, 576);
        Assert.True(CamX == 0 && !Cursor.visible && blocker.activeSelf && !shown.activeSelf);

        anim.Play("idle");
        Host.Frame();
        Assert.True(Cursor.visible && drag.enabled && shown.activeSelf && !anim.enabled && !blocker.activeSelf);

        Drag(960, 768, 576);
        float x0 = CamX;
        Host.Frame();
        float v0 = CamX - x0;
        Host.Run(0.5f);
        float x1 = CamX;
        Host.Frame();
        Assert.True(x0 > 3.5f && v0 > 1 && CamX - x1 > 0 && CamX - x1 < v0 / 5);

        Host.Run(2);
        var still = Cam;
        Host.Run(2);
        Assert.True((Cam - still).magnitude < 0.2f && !after.activeSelf);
        Host.Run(3);
        Assert.True((Cam - still).magnitude > 0.5f);
        Host.Run(10);
        Assert.True(after.activeSelf && !intro.activeSelf);
    }

    [Fact]
    public void FromElsewhereOrSkippedTheIntroCountsAsSkippedAndAGrabStopsAPush()
    {
        World.Start(new Dictionary<string, System.Action> { ["StartCuisine"] = Build }, AddAnimator);
        World.Load("EndWin");
        World.Load("StartCuisine");
        Assert.True(after.activeSelf && !intro.activeSelf && Cursor.visible && drag.enabled && !anim.enabled && !blocker.activeSelf);

        Host.Run(5.3f);
        Assert.True(((Vector2)Cam).magnitude > 0.1f);
        Mouse(960, true, 5);
        var held = Cam;
        Mouse(960, false);
        Host.Run(1);
        Assert.Equal(held, Cam);

        World.Load("Title");
        World.Load("StartCuisine");
        Host.Run(1);
        Assert.False(after.activeSelf);
        skip.onClick.Invoke();
        Host.Frame();
        Assert.True(after.activeSelf && !Cursor.visible && blocker.activeSelf);
    }
}
