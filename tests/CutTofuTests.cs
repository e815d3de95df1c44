using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

static class StepScene
{
    public static TaskMessageSequence Build()
    {
        var go = new GameObject("step");
        var hands = go.AddComponent<GoodJobHands>();
        hands.prefab = Host.Prefab("hands");
        hands.prefab.AddComponent<Animator>();
        hands.director = go.AddComponent<PlayableDirector>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.outputTracks.Add(ScriptableObject.CreateInstance<TrackAsset>());
        hands.director.playableAsset = timeline;
        go.AddComponent<StepState>();
        var tasks = go.AddComponent<TaskMessageSequence>();
        for (int i = 0; i < 2; i++) tasks.tasks.Add(new TaskMessageSequence.TaskMessageItem { message = World.Message("task" + i) });
        return tasks;
    }

    public static bool Finished(int task) => UnityEngine.Object.FindObjectOfType<TaskMessageSequence>().tasks[task].state == TaskMessageSequence.TaskMessageItem.State.Finished;
}

public class CutTofuTests
{
    MoveKnife knife;
    SoundDefinition start = World.Sound("start"), finish = World.Sound("finish");

    TofuTouchScript[] Group(Transform parent, params float[] xs)
    {
        var pieces = new TofuTouchScript[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            var piece = World.Make("piece", new Vector3(xs[i], 0, 0), parent, typeof(PolygonCollider2D), typeof(Rigidbody2D)).AddComponent<TofuTouchScript>();
            piece.gameObject.layer = 9;
            piece.startCutPadding = 0.1f;
            foreach (var y in new[] { 0.5f, -0.5f }) piece.knifePath.Add(World.Make("path", new Vector3(xs[i], y, 0), piece.transform).transform);
            pieces[i] = piece;
        }
        return pieces;
    }

    void Scene(Action build)
    {
        World.StartIn("ResultatBanane", () =>
        {
            StepScene.Build();
            World.Make("activator", new Vector3(0, 0, 1), null, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(8, 6);
            knife = World.Make("knife", Vector3.zero, null, typeof(Animator)).AddComponent<MoveKnife>();
            knife.knifeAnim = knife.GetComponent<Animator>();
            knife.mousePivot = World.Make("pivot", Vector3.zero, knife.transform).transform;
            knife.cutSound = knife.gameObject.AddComponent<SoundSource>();
            knife.cutSound.soundDefinition = World.Sound("cut");
            knife.activatorLayers = 1;
            knife.tofuLayers = 1 << 9;
            knife.startCutting = start;
            knife.finishCutSound = finish;
            build();
        });
    }

    static void Stroke(float x, params float[] ys)
    {
        World.Pointer(new Vector3(x, ys[0], 0), false);
        World.Pointer(new Vector3(x, ys[0], 0), false);
        foreach (var y in ys) World.Pointer(new Vector3(x, y, 0), true);
    }

    [Fact]
    public void TwoCutGroupsWinTheStep()
    {
        TofuTouchScript[] first = null;
        CutSceneManager manager = null;
        Animator renew = null;
        renew_tofu_script poser = null;
        Scene(() =>
        {
            var group = new GameObject("tofu");
            first = Group(group.transform, -1, 0, 1);
            manager = new GameObject("manager").AddComponent<CutSceneManager>();
            manager.knife = knife.gameObject;
            manager.currentCutGroup = group;
            renew = manager.renewAnim = new GameObject("renew").AddComponent<Animator>();
            poser = World.Make("poser", Vector3.zero, null, typeof(SpriteRenderer)).AddComponent<renew_tofu_script>();
            poser.pozSound = World.Sound("poz");
            poser.prefabTofu = Host.Prefab("tofu");
            Group(poser.prefabTofu.transform, 0, 1);
        });
        World.Pointer(new Vector3(7, 4, 0), false);
        Assert.False(knife.knifeAnim.GetBool("isVisible"));
        Stroke(-1, 0.45f, 0.3f);
        Assert.True(knife.knifeAnim.GetBool("isVisible"));
        Assert.Equal(TofuTouchScript.State.Cutting, first[0].state);
        Assert.Equal(1, World.Playing(start));
        World.Pointer(new Vector3(-1, 0, 0), true);
        World.Pointer(new Vector3(-1, -0.4f, 0), true);
        Assert.Equal(1, World.Playing(finish));
        Assert.True(StepScene.Finished(0));
        Assert.Equal(TofuTouchScript.State.Ejected, first[0].state);
        Assert.Equal(9.18f, first[0].GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(first[0].GetComponent<PolygonCollider2D>().enabled);
        Assert.All(new[] { first[1], first[2] }, p => Assert.Equal(TofuTouchScript.State.ReadyForCutting, p.state));
        World.Pointer(new Vector3(-1, -0.4f, 0), false);
        Assert.True(first[0].GetComponent<Rigidbody2D>().velocity.x < 0);

        Stroke(0, 0.45f, 0.3f, 0, -0.4f);
        Assert.All(first, p => Assert.Equal(TofuTouchScript.State.Ejected, p.state));
        Assert.Contains("apporte", renew.triggersSet);

        poser.SendMessage("Posey");
        Host.Frame();
        Assert.Equal(manager.currentCutGroup, knife.currentCutGroup);
        Stroke(0, 0.45f, 0.3f, 0, -0.4f);
        Assert.True(StepState.instance.success);
        World.Pointer(new Vector3(0, -0.4f, 0), false);
        Assert.False(knife.knifeAnim.GetBool("isVisible"));
    }

    [Fact]
    public void CutStartsOnlyForwardNearItsDepthAndNeverGoesBack()
    {
        TofuTouchScript piece = null;
        Scene(() => piece = Group((knife.currentCutGroup = new GameObject("tofu")).transform, 0)[0]);
        Stroke(0, 0.3f, 0.45f);
        Assert.Equal(TofuTouchScript.State.ReadyForCutting, piece.state);
        Stroke(0, 0.1f, 0);
        Assert.Equal(TofuTouchScript.State.ReadyForCutting, piece.state);
        Stroke(0, 0.45f, 0.35f, 0.1f, 0.3f);
        Assert.Equal(TofuTouchScript.State.Cutting, piece.state);
        Assert.Equal(0.4f, piece.cutProgress, 3);
        World.Pointer(new Vector3(0, 0.3f, 0), false);
        Assert.Equal(TofuTouchScript.State.ReadyForCutting, piece.state);
        Stroke(0, 0.3f, 0.2f);
        Assert.Equal(TofuTouchScript.State.Cutting, piece.state);
        World.Pointer(new Vector3(0, 0.7f, 0), true);
        Assert.Equal(TofuTouchScript.State.ReadyForCutting, piece.state);
        Assert.Equal(0.4f, piece.cutProgress, 3);
    }
}
