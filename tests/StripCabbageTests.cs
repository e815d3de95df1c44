/*
 * Builds a cabbage of three hinged, collidable leaves in the ResultatBanane scene and tears them
 * with the mouse through World.Pointer, one frame per move. Scene must run first; it fills the
 * leaves array, and Tear presses on a leaf, drags it right until its state leaves Alive, then
 * releases. The tests check what a torn leaf loses, step completion, and which leaves a held
 * pointer grabs.
 */
using UnityEngine;
using Xunit;

public class StripCabbageTests
{
    Leaf[] leaves = new Leaf[3];
    SoundDefinition release = World.Sound("release");

    void Scene()
    {
        World.StartIn("ResultatBanane", () =>
        {
            StepScene.Build();
            var chou = new GameObject("chou").AddComponent<ChouMoveScript>();
            for (int i = 0; i < leaves.Length; i++)
            {
                // Leaf i sits at x = 0.5·i and z = 0.1·i, so leaf 2 is at (1, 1, 0.2); the
                // position is set after parenting, so it is in world space.
                var leaf = World.Make("feuille 0" + (i + 1), new Vector3(i * 0.5f, 1, i * 0.1f), chou.transform,
                    typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(Animator), typeof(BoxCollider2D));
                leaf.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);
                leaf.GetComponent<HingeJoint2D>().anchor = new Vector2(0, -1);
                leaves[i] = leaf.AddComponent<Leaf>();
                leaves[i].releaseSound = release;
            }
        });
        Host.Frame();
    }

    void Tear(Leaf leaf)
    {
        var from = leaf.transform.TransformPoint(new Vector3(0, 0.5f, 0));
        World.Pointer(from, true);
        Assert.True(leaf.isGrabbed);
        // Steps of 0.1 to the right, at most 19 moves (1.9 units), stopping as soon as the leaf
        // leaves Alive.
        for (int i = 1; i < 20 && leaf.fsm.currentState == Leaf.State.Alive; i++) World.Pointer(from + Vector3.right * 0.1f * i, true);
        World.Pointer(from, false);
    }

    [Fact]
    public void TearingLeavesStripsTheCabbage()
    {
        Scene();
        Tear(leaves[0]);
        Assert.Equal(Leaf.State.Dead, leaves[0].fsm.currentState);
        Assert.Null(leaves[0].GetComponent<HingeJoint2D>());
        Assert.False(leaves[0].GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, World.Playing(release));
        Assert.True(StepScene.Finished(0));
        Assert.False(StepState.instance.success);

        Tear(leaves[1]);
        // Two tears leave all three leaves Dead, leaves[2] included, and only then is success set.
        Assert.All(leaves, l => Assert.Equal(Leaf.State.Dead, l.fsm.currentState));
        Assert.True(StepState.instance.success);
    }

    [Fact]
    public void OnlyTheFrontLeafIsGrabbedByAHeldPointerAndOnlyAHeldLeafTears()
    {
        Scene();
        leaves[2].GetComponent<Rigidbody2D>().rotation = -45;
        World.Pointer(new Vector3(-3, 3, 0), true);
        // The pointer was pressed on empty space and slid here while held, so the leaf becomes the
        // current object without being grabbed.
        World.Pointer(leaves[2].transform.TransformPoint(new Vector3(0.3f, 0.5f, 0)), true);
        Assert.Equal(leaves[2].gameObject, TouchInputManager.instance.GetInputHandleByRawId(0).currentPointerObj);
        Assert.False(leaves[2].isGrabbed);
        Assert.Equal(Leaf.State.Alive, leaves[2].fsm.currentState);
        World.Pointer(new Vector3(-0.25f, 1.5f, 0), true);
        Assert.True(leaves[0].isGrabbed);
        // Sixty moves of 0.002 add up to 0.118 units, far less than Tear drags, so the leaf stays
        // Alive.
        for (int i = 0; i < 60; i++) World.Pointer(new Vector3(-0.25f + 0.002f * i, 1.5f, 0), true);
        Assert.Equal(Leaf.State.Alive, leaves[0].fsm.currentState);
    }
}
