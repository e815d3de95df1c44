using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndDoorTests
{
    static readonly Vector3 at = new Vector3(2, 0, 0);
    Animator doorAnim, handleAnim, host;
    DoorHandle handle;
    SoundDefinition bell = World.Sound("bell", 2.5f), open = World.Sound("open", 10), close = World.Sound("close", 10);

    void Start(bool lost = false)
    {
        World.StartIn("EndDoor", () =>
        {
            var door = new GameObject("door", typeof(Animator));
            doorAnim = door.GetComponent<Animator>();
            door.AddComponent<Door>().animator = doorAnim;
            var sound = door.AddComponent<DoorSound>();
            (sound.openSound, sound.closeSound) = (open, close);
            var h = World.Make("handle", at, null, typeof(Animator), typeof(BoxCollider2D));
            handle = h.AddComponent<DoorHandle>();
            (handle.animator, handle.press, handle.release) = (handleAnim = h.GetComponent<Animator>(), World.Sound(), World.Sound());
            var hodor = new GameObject("hodor");
            var opener = hodor.AddComponent<DoorOpener>();
            (opener.doorObj, opener.doorHandleObj) = (door, h);
            var script = hodor.AddComponent<HodorScript>();
            (script.welcomeMsg, script.notReadyMsg, script.gameOverMsg, script.restartButtonMsg) =
                (World.Message("welcome"), World.Message("not ready"), World.Message("game over"), World.Message("restart"));
            script.belhomme = host = new GameObject("belhomme").AddComponent<Animator>();
            var dring = new GameObject("dring").AddComponent<DringDring>();
            (dring.door, dring.doorbell) = (door, bell);
            GameState.instance.isGameLost = lost;
        });
        handleAnim.Play("released");
        doorAnim.Play("closed");
        Host.Frame();
    }

    void PressAndRelease()
    {
        World.Pointer(at, true);
        handleAnim.Play("pressed");
        World.Pointer(at, false);
    }

    static string Bubble => BubbleMessages.instance.bubble.activeSelf ? BubbleMessages.instance.text.text : null;

    [Fact]
    public void WonGameOpensTheDoorAndGoesToEndWin()
    {
        Start();
        Assert.Equal(1, World.Playing(bell));
        Host.Run(2.1f);
        Assert.Equal(2, World.Playing(bell));

        PressAndRelease();
        Assert.True(handle.isUnlocked);
        Host.Run(0.5f);
        Assert.False(doorAnim.GetBool("isOpen"));
        handleAnim.Play("released");
        Host.Run(0.1f);
        Assert.True(doorAnim.GetBool("isOpen"));

        doorAnim.Play("opening");
        Host.Run(0.5f);
        Assert.Equal(1, World.Playing(open));
        Assert.False(handle.gameObject.activeSelf);
        doorAnim.Play("open");
        Host.Run(1);
        Assert.Equal("welcome", Bubble);
        Host.Run(2.2f);
        Assert.Equal(new[] { "ah", "cool" }, host.triggersSet);
        Assert.Equal("EndWin", GameSceneManager.instance.currentSceneName);
    }

    [Fact]
    public void LostGameRefusesClosesForGoodAndOffersRestart()
    {
        Start(lost: true);
        PressAndRelease();
        handleAnim.Play("released");
        Host.Run(0.1f);
        doorAnim.Play("open");
        Host.Run(1.2f);
        Assert.Equal("not ready", Bubble);
        Host.Run(2.5f);
        Assert.Equal("game over", Bubble);
        Assert.True(doorAnim.GetBool("isOpen"));
        Host.Run(1);
        Assert.False(doorAnim.GetBool("isOpen"));
        doorAnim.Play("closed");
        Host.Run(2);
        Assert.Equal(1, World.Playing(close));
        Assert.False(doorAnim.GetBool("isOpen"));
        Assert.False(handle.gameObject.activeSelf);
        Assert.Equal(new[] { "ah", "nope" }, host.triggersSet);

        BubbleMessages.instance.bubble.GetComponentsInChildren<Button>()[0].onClick.Invoke();
        Host.Run(0.1f);
        Assert.Equal("StartCuisine", GameSceneManager.instance.currentSceneName);
    }

    [Fact]
    public void MovingOffCancelsThePressAndTimersUnlockThenRestart()
    {
        Start();
        World.Pointer(at, true);
        World.Pointer(at + Vector3.right * 3, true);
        World.Pointer(at + Vector3.right * 3, false);
        Assert.False(handle.isUnlocked);
        Host.Run(19.5f, 0.1f);
        Assert.False(doorAnim.GetBool("isOpen"));
        Host.Run(1, 0.1f);
        Assert.True(doorAnim.GetBool("isOpen"));
        Host.Run(9, 0.1f);
        Assert.Equal("EndDoor", GameSceneManager.instance.currentSceneName);
        Host.Run(1, 0.1f);
        Assert.Equal("StartCuisine", GameSceneManager.instance.currentSceneName);
    }

    [Fact]
    public void FsmFlagsOnlyTheFrameOfAChange()
    {
        var fsm = new FSM<Door.State>();
        fsm.SetTarget(Door.State.Opening);
        fsm.SetTarget(Door.State.Open);
        Assert.True(fsm.UpdateAndChange(out var from, out var to));
        Assert.Equal((Door.State.Closed, Door.State.Open, true), (from, to, fsm.hasChangedState));
        Assert.False(fsm.UpdateAndChange());
        Assert.False(fsm.hasChangedState);
    }
}
