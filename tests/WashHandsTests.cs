/*
 * Builds a hinged tap whose RobinetteScript drives the water collider object, the water and splash
 * animators, and a WaterSound with start, loop and end definitions. Open() gathers four flags that
 * are all true while the tap runs and all false once it is shut. The tests open the tap with a raw
 * touch or a drag and check the sounds and the TouchWater feedback.
 */
using UnityEngine;
using Xunit;

public class WashHandsTests
{
    RobinetteScript tap;
    TouchWater touch;
    SoundDefinition start = World.Sound(), loop = World.Sound(), end = World.Sound();
    Vector3 water = new Vector3(3, -3, 0);

    void Build()
    {
        // Marked looping before the scene is built, so the loop instance keeps playing; Loop()
        // finds it by definition and reads its volume.
        loop.loop = true;
        World.StartIn("StartWashHands", () =>
        {
            touch = World.Make("water", water, null, typeof(BoxCollider2D)).AddComponent<TouchWater>();
            touch.waterAnimator = new GameObject("anim").AddComponent<Animator>();
            touch.waterFeedback = new GameObject("feedback");
            var sound = new GameObject("sound").AddComponent<WaterSound>();
            (sound.startSnd, sound.loopSnd, sound.endSnd) = (start, loop, end);
            var go = World.Make("tap", Vector3.zero, null, typeof(Rigidbody2D), typeof(BoxCollider2D));
            go.GetComponent<Rigidbody2D>().angularDrag = 10;
            go.AddComponent<HingeJoint2D>().anchor = new Vector2(-1, 0);
            tap = go.AddComponent<RobinetteScript>();
            (tap.waterColliderObj, tap.waterAnim, tap.waterSound, tap.limitAngle) = (touch.gameObject, touch.waterAnimator, sound, 30);
            tap.waterSplashAnim = new GameObject("splash").AddComponent<Animator>();
        });
        Host.Run(0.1f);
    }

    bool[] Open() => new[] { tap.isOpen, tap.waterColliderObj.activeSelf, tap.waterAnim.GetBool("go_cool"), tap.waterSplashAnim.GetBool("splash") };
    float Loop() => System.Array.Find(Object.FindObjectsOfType<SoundInstance>(), i => i.definition == loop).normalizedVolume;

    [Fact]
    public void TouchOpensTapWaterReactsNextTapCloses()
    {
        Build();
        Assert.False(tap.waterColliderObj.activeSelf);
        // A raw touch with finger 3 on the tap centre, held for 0.05 s, then lifted, opens the tap
        // just as a mouse tap would.
        Host.SetTouches(new Touch { fingerId = 3, position = World.ToScreen(Vector3.zero) });
        Host.Run(0.05f);
        Host.SetTouches();
        Host.Run(0.5f);
        Assert.True(tap.GetComponent<HingeJoint2D>().jointAngle > 30);
        Assert.All(Open(), Assert.True);
        Assert.Equal((1, 1f), (World.Playing(start), Loop()));
        touch.waterAnimator.Play("tropcoule");
        World.Tap(water);
        Assert.True(touch.waterFeedback.activeSelf);

        World.Tap(tap.transform.position);
        Host.Run(0.5f);
        Assert.All(Open(), Assert.False);
        // Closing plays the end sound once and drops the loop's volume from 1 to 0.
        Assert.Equal((1, 0f), (World.Playing(end), Loop()));
    }

    [Fact]
    public void DragPullsTapOpenFeedbackOnlyInTropcouleForFiveSeconds()
    {
        Build();
        World.Pointer(Vector3.zero, true);
        World.Pointer(-Vector3.up, true);
        Host.Run(0.5f);
        Assert.All(Open(), Assert.True);
        World.Pointer(-Vector3.up, false);
        World.Tap(water);
        Assert.False(touch.waterFeedback.activeSelf);
        touch.waterAnimator.Play("tropcoule");
        // The first tap in tropcoule starts the feedback; the tap three seconds later does not
        // restart it, so it is gone two seconds after that.
        World.Tap(water);
        Host.Run(3);
        World.Tap(water);
        Assert.True(touch.waterFeedback.activeSelf);
        Host.Run(2);
        Assert.False(touch.waterFeedback.activeSelf);
    }
}
