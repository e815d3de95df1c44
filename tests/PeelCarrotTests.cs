using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PeelCarrotTests
{
    CarotteState carrot;
    Animator anim;
    TaskMessageSequence tasks;

    void Build()
    {
        var peeler = Host.Prefab("peeler");
        peeler.AddComponent<BoxCollider2D>();
        peeler.AddComponent<Rigidbody2D>().isKinematic = true;
        peeler.AddComponent<CursorGrab>();
        peeler.AddComponent<DragLinear>();
        var scraps = World.Make("scraps", Vector3.zero, peeler.transform).AddComponent<EpluchuresInstantiator>();
        scraps.prefab = World.Make("scrap", Vector3.zero, scraps.transform, typeof(AudioSource), typeof(Animator), typeof(Rigidbody2D));
        scraps.prefab.GetComponent<Rigidbody2D>().isKinematic = true;
        var scrap = scraps.prefab.AddComponent<Epluchures>();
        scrap.speedObject = peeler;
        scrap.clips = new List<AudioClip> { AudioClip.Create("peel", 500, 1, 1000, false) };

        var go = World.Make("carrot", new Vector3(-2, 0, 0), null, typeof(LinearRange), typeof(LinearRangeLimits), typeof(FinishState));
        go.GetComponent<LinearRangeLimits>().max = 4;
        anim = go.AddComponent<Animator>();
        tasks = new GameObject("tasks").AddComponent<TaskMessageSequence>();
        tasks.tasks.Add(new TaskMessageSequence.TaskMessageItem { message = World.Message("peel") });
        carrot = go.AddComponent<CarotteState>();
        carrot.myAnimator = anim;
        carrot.maskObj = new GameObject("mask");
        carrot.peelerPrefab = peeler;
        carrot.tasks = tasks;
    }

    static float X(GameObject o) => o.transform.position.x + 2;
    float Mask => X(carrot.maskObj);

    static void Drag(float from, float to, bool release = true, float y = 0)
    {
        for (float x = from; x < to + 0.01f; x += 0.5f) World.Pointer(new Vector3(x - 2, y, 0), true);
        if (release) World.Pointer(new Vector3(to - 2, 0, 0), false);
    }

    static Epluchures Scrap(GameObject peeler) => peeler.GetComponentInChildren<Epluchures>();

    [Fact]
    public void PeelFrontTurnPeelBackAndLeave()
    {
        World.StartIn("ResultatBanane", Build);
        Assert.True(!carrot.peelerObj);
        anim.Play("idle_front");
        Host.Frame();
        var first = carrot.peelerObj;
        Assert.Equal(0, X(first));
        Drag(0, 2, false);
        Assert.Equal(2, Mask, 3);
        Assert.Equal(TaskMessageSequence.TaskMessageItem.State.Finished, tasks.tasks[0].state);
        Assert.True(Scrap(first).GetComponent<Animator>().speed > 0);

        Drag(2.5f, 5);
        Assert.Equal(new[] { "turn" }, anim.triggersSet);
        var body = first.GetComponent<Rigidbody2D>();
        Assert.True(!body.isKinematic && body.velocity.x > 20 && body.angularVelocity != 0 && !carrot.peelerObj);
        Host.Run(1.9f);
        Assert.True(first);
        Host.Run(0.2f);
        Assert.True(!first);

        anim.Play("idle_back");
        Host.Frame();
        Assert.True(X(carrot.peelerObj) == 0 && Mask == 0);
        Drag(0, 5);
        Assert.Equal(new[] { "turn", "finish" }, anim.triggersSet);
        anim.Play("left");
        Host.Frame();
        Assert.True(carrot.GetComponent<FinishState>().isFinished);
    }

    [Fact]
    public void DragClampsTiltsSlidesAndScrapsFallAway()
    {
        World.StartIn("ResultatBanane", Build);
        anim.Play("idle_front");
        Host.Frame();
        var p = carrot.peelerObj;
        World.Pointer(new Vector3(-2, 0, 0), true);
        World.Pointer(new Vector3(-3, 1, 0), true);
        Assert.True(X(p) == 0 && Mask == 0 && tasks.tasks[0].state != TaskMessageSequence.TaskMessageItem.State.Finished);
        Assert.InRange(p.transform.localEulerAngles.z, 20, 30);

        for (float x = -2; x <= -0.49f; x += 0.1f) World.Pointer(new Vector3(x, 0, 0), true);
        var scrap = Scrap(p);
        Assert.True(scrap.GetComponent<Animator>().speed > 0.5f);
        World.Pointer(new Vector3(-1, 0, 0), false);
        float a = X(p);
        Host.Run(0.1f);
        float b = X(p);
        Host.Run(0.3f);
        float c = X(p);
        Host.Run(0.1f);
        Assert.True(a >= 1.5f && b - a > 0.2f && X(p) - c < (b - a) / 4 && Mask == X(p));
        Assert.InRange(Mathf.DeltaAngle(0, p.transform.localEulerAngles.z), -1, 1);

        World.Pointer(p.transform.position, true);
        World.Pointer(new Vector3(-1, 0, 0), true);
        Assert.True(X(p) < 1.1f && Mask > 1.9f);

        scrap.SendMessage("Release");
        Host.Frame();
        Assert.True(!Scrap(p).isReleased && Scrap(p) != scrap && scrap.transform.parent == null && !scrap.GetComponent<Rigidbody2D>().isKinematic);
        Host.Run(0.9f);
        Assert.True(scrap);
        Host.Run(0.2f);
        Assert.True(!scrap);
    }
}
