/*
 * Runs the carrot level: the carrot slides in from the left, and play starts once it is in view.
 * When GrateCarrot's fill reaches 0, the level waits half a second, plays an end sound and flags
 * FinishState. Enabling the component restarts the sequence.
 */
using System;
using UnityEngine;

public class GraterCarotteState : MonoBehaviour
{
    internal enum State
    {
        Uninitialized,
        Entering,
        Playing,
        WaitingForFinish,
        Finished
    }

    internal FSM<State> fsm;

    public SoundDefinition endSound;

    private void OnEnable()
    {
        // Forcing Uninitialized and calling Update at once moves the level to Entering on the
        // enabling frame, which places the carrot right away.
        fsm.SetTarget(State.Uninitialized);
        fsm.UpdateAndChange();
        Update();
    }

    void Update()
    {
        var grater = GetComponent<GrateCarrot>();

        switch (fsm.currentState)
        {
            case State.Uninitialized:
                fsm.SetTarget(State.Entering);
                break;
            case State.Entering:
                var carrotCutOffset = GetComponent<GrateCarrot>().length * 0.5f + 0.2f;
                var carrotCutPoint = transform.TransformPoint(Vector3.left * carrotCutOffset);
                DebugExtension.DebugPoint(carrotCutPoint,Color.green, 1);
                // Play starts once a point 0.2 beyond the carrot's left half-length is at or to
                // the right of the viewport's left edge, so the carrot's left end has cleared the
                // screen edge.
                if (Camera.main.WorldToViewportPoint(carrotCutPoint).x >= 0)
                {
                    fsm.SetTarget(State.Playing);
                }

                break;
            case State.Playing:
                if (grater.fill <= 0.0f)
                {
                    fsm.SetTarget(State.WaitingForFinish);
                }

                break;
            case State.WaitingForFinish:
                if (fsm.stateTime > 0.5f)
                {
                    fsm.SetTarget(State.Finished);
                }
                break;
            case State.Finished:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (fsm.UpdateAndChange(out var previousState, out var nextState))
        {
            if (previousState == State.Entering)
            {
                // Entering moves the carrot kinematically, and leaving it hands the body back to
                // physics.
                GetComponent<Rigidbody2D>().isKinematic = false;
            }
            
            switch (nextState)
            {
                case State.Entering:
                    var pos = transform.position;
                    // With length 10 the carrot's centre is placed 6 units left of the screen's
                    // left edge, with its right end 1 unit outside the view, and it then travels
                    // right at 30 units per second.
                    pos.x = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, 0)).x - GetComponent<GrateCarrot>().length * 0.5f - 1.0f;
                    transform.position = pos;
                    GetComponent<Rigidbody2D>().isKinematic = true;
                    GetComponent<Rigidbody2D>().velocity = Vector2.right * 30.0f;
                    break;
                case State.Playing:
                    break;
                case State.WaitingForFinish:
                    break;
                case State.Finished:
                    AudioSystem.Play(endSound, gameObject).destroyWhenOwnerInactiveOrDestroyed = false;
                    GetComponent<FinishState>().isFinished = true;
                    break;
            }
        }
    }
    
}
