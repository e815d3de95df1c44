/*
 * Places one object per reaction script in the EndWin scene, each on its own cell of a grid, then
 * drives the mouse at those cells and checks animator triggers, bools and states, and how many
 * instances of each sound are playing. Build must run before any test step, because it assigns
 * every field. A second frame of a tap, or a Host.Run, advances timed reactions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TouchReactionsTests
{
    /// <summary>
    /// Cells form five columns three units apart: P(0) is (-6, -3), P(4) is (6, -3), P(7) is (0, 0)
    /// and P(9) is (6, 0).
    /// </summary>
    static Vector3 P(int i) => new Vector3(i % 5 * 3 - 6, i / 5 * 3 - 3, 0);
    /// <summary>
    /// Ten-second clips, 10000 samples at 1000 Hz, keep each started instance playing through the
    /// tests' waits, so Playing counts every play.
    /// </summary>
    static SoundDefinition S() => World.Sound(length: 10);
    static T Add<T>(int i, string name = "o") where T : Component => World.Make(name, P(i), null, typeof(BoxCollider2D), typeof(Animator)).AddComponent<T>();
    static Animator A(Component c) => c.GetComponent<Animator>();
    static AnimatorStateInfo I(Component c) => A(c).GetCurrentAnimatorStateInfo(0);

    EcraseDeco deco; tworeactions two; drinkMadame drink; pousserVerre glass; PlaySoundOnClick click; SacANuScript sac;
    Touchgonextsprite meal; Belhomme2 bel; soundButtonRestart restart; Animator roll; Rigidbody2D body; Transform madames;

    void Build() => World.StartIn("EndWin", () =>
    {
        deco = Add<EcraseDeco>(0);
        (deco.downSound, deco.upSound) = (S(), S());
        two = Add<tworeactions>(1, "lapin");
        drink = Add<drinkMadame>(2);
        (drink.slurpSound, drink.pfiouSound) = (S(), S());
        glass = Add<pousserVerre>(3);
        (glass.impactSound, glass.fallingSound) = (S(), S());
        click = Add<PlaySoundOnClick>(4);
        click.sound = S();
        // The body shares the IsKinematicOnClick object and starts kinematic, so a tap that clears
        // the flag is visible.
        body = Add<IsKinematicOnClick>(5).gameObject.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        sac = Add<SacANuScript>(6);
        (sac.numberOfFrame, sac.sound) = (5, S());
        roll = World.Make("roll", P(7), null, typeof(Animator)).GetComponent<Animator>();
        // "top" goes on cell 8 and "side" on cell 7, both under roll and both set to fire
        // "squeeze".
        foreach (var i in new[] { 8, 7 })
            World.Make(i > 7 ? "top" : "side", P(i), roll.transform, typeof(BoxCollider2D)).AddComponent<RollSqweeshScript>().triggerName = "squeeze";
        meal = World.Make("meal", P(9), null, typeof(BoxCollider2D), typeof(Animator), typeof(StartState), typeof(FinishState)).AddComponent<Touchgonextsprite>();
        meal.numberOfFrames = 2;
        bel = new GameObject("bel").AddComponent<Belhomme2>();
        restart = bel.gameObject.AddComponent<soundButtonRestart>();
        (bel.sound, restart.createSound, restart.pressSound) = (S(), S(), S());
        madames = new GameObject("madames").AddComponent<ActivateCorrectMadame>().transform;
        for (int i = 0; i < 3; i++) new GameObject("madame").transform.SetParent(madames);
    });

    [Fact]
    public void DecoSquashesOnPressAndLetsGoOnReleaseOrOut()
    {
        Build();
        World.Pointer(P(0), true);
        Assert.Equal(1, World.Playing(deco.downSound));
        World.Pointer(P(0), false);
        World.Pointer(P(0), true);
        // The pointer stays pressed but moves off onto cell 1, which also sends "release" and
        // plays a second up sound.
        World.Pointer(P(1), true);
        Assert.Equal(new[] { "ecrase", "release", "ecrase", "release" }, A(deco).triggersSet);
        Assert.Equal(2, World.Playing(deco.upSound));
    }

    [Fact]
    public void TapsPlayStatesSoundsPushesAndWakeBodies()
    {
        Build();
        World.Tap(P(1));
        Assert.True(I(two).IsName("lapin"));
        World.Tap(P(1));
        Assert.True(I(two).IsName("lapin2") && !two.GetComponent<Collider2D>().enabled);
        World.Pointer(P(2), true);
        Assert.True(A(drink).GetBool("click") && World.Playing(drink.slurpSound) == 1);
        World.Pointer(P(2), false);
        Assert.False(A(drink).GetBool("click"));
        // Between 0.9 and 1.1 seconds after release, the pfiou sound starts.
        Host.Run(0.9f);
        Assert.Equal(0, World.Playing(drink.pfiouSound));
        Host.Run(0.2f);
        Assert.Equal(1, World.Playing(drink.pfiouSound));
        World.Tap(P(3));
        A(glass).Play("posey");
        World.Tap(P(3));
        Assert.False(A(glass).GetBool("dead"));
        World.Tap(P(3));
        // Three taps leave only two "pousser" entries, and "dead" is set only after the third tap.
        Assert.Equal(new[] { "pousser", "pousser" }, A(glass).triggersSet);
        Assert.True(A(glass).GetBool("dead") && World.Playing(glass.impactSound) == 2);
        World.Tap(P(4));
        World.Tap(P(4));
        World.Tap(P(5));
        Assert.True(World.Playing(click.sound) == 2 && !body.isKinematic);
    }

    [Fact]
    public void BagPlaysForwardDraggedDownAndStepsAFrameEachRelease()
    {
        Build();
        World.Pointer(P(6) + Vector3.up * 0.4f, true);
        World.Pointer(P(6) + Vector3.up * 0.1f, true);
        // A drag of 0.3 units down gives a normalized time of 0.4; a further 0.3 and a release
        // bring it to 0.9.
        Assert.Equal(0.4f, I(sac).normalizedTime, 3);
        World.Pointer(P(6) + Vector3.up * -0.2f, true);
        World.Pointer(P(6) + Vector3.up * -0.2f, false);
        Assert.True(I(sac).IsName("sac_a_nu") && World.Playing(sac.sound) == 1);
        Assert.Equal(0.9f, I(sac).normalizedTime, 3);
        World.Pointer(P(6), true);
        Assert.Equal(2, World.Playing(sac.sound));
    }

    [Fact]
    public void RollsSqueezeParentTopAlsoIdlesAsDecoTickles()
    {
        Build();
        deco.gameObject.AddComponent<EcraseDecoTickle>();
        World.Tap(P(7));
        Host.Run(0.3f);
        // One tap on the side cell records each trigger twice on the parent animator.
        Assert.Equal(new[] { "squeeze", "squeeze", "release", "release" }, roll.triggersSet);
        Assert.Equal(new[] { "ecrase", "release" }, A(deco).triggersSet);
        Host.Run(10);
        // About ten seconds later, the tickle squashes the untouched deco again.
        Assert.Equal(new[] { "ecrase", "release", "ecrase" }, A(deco).triggersSet.GetRange(0, 3));
    }

    bool Done() => meal.GetComponent<FinishState>().isFinished;

    [Fact]
    public void MealStepsByTapAndIsFinishedBackFromDonate()
    {
        Build();
        World.Tap(P(9));
        Assert.True(meal.GetComponent<StartState>().hasStarted && !Done());
        // With two frames, one tap steps halfway through the animation.
        Assert.Equal(0.5f, I(meal).normalizedTime);
        World.Tap(P(9));
        Assert.True(Done() && I(meal).IsName("miam"));
        World.Load("Donate");
        World.Load("EndWin");
        Host.Frame();
        Assert.True(Done());
    }

    [Fact]
    public void EventsPlayTheirSoundsAndOneMadameStays()
    {
        Build();
        Host.Frame();
        foreach (var m in new[] { "Event_Hello", "SonPosey", "SonClickey" }) bel.SendMessage(m);
        glass.SendMessage("FallSound");
        Assert.All(new[] { bel.sound, restart.createSound, restart.pressSound, glass.fallingSound }, s => Assert.Equal(1, World.Playing(s)));
        // After Build and a frame, exactly one of the three madame children is active.
        Assert.Single(madames.Cast<Transform>(), t => t.gameObject.activeSelf);
    }
}
