/*
 * Nudges the camera when it is left alone: after 5 seconds in Idle it picks a random direction and
 * pushes CameraDrag for 0.7 seconds, stopping early if the camera is grabbed.
 */
using System;
using UnityEngine;

public class RandomMoveScript : MonoBehaviour
{
    private enum State
    {
        Idle,
        RandomMoveActive
    }

    Vector2 camPos;
    Vector2 randomForce;
    private float waitingTimeBeforeMoving = 5.0f;

    FSM<State> fsm;

    private void FixedUpdate()
    {
        var oldPos = camPos;
        camPos = Camera.main.transform.position;
        switch (fsm.currentState)
        {
            case State.Idle:
                // Camera movement above 0.01 per step re-targets Idle; moving starts once
                // stateTime in Idle passes 5 seconds.
                if (Vector2.Distance(camPos, oldPos) > 0.01f)
                {
                    fsm.SetTarget(State.Idle);
                }

                if (fsm.stateTime > waitingTimeBeforeMoving)
                {
                    fsm.SetTarget(State.RandomMoveActive);
                }

                break;
            case State.RandomMoveActive:
                var dragScript = GetComponent<CameraDrag>();
                
                var lerp = Mathf.InverseLerp(0, 0.7f, fsm.stateTime);
                if (dragScript.isGrabbed || lerp >= 1)
                {
                    fsm.SetTarget(State.Idle);
                }
                else
                {
                    // Sine bell over the 0.7 s: zero at the start and end, full force at 0.35 s.
                    var cos = Mathf.Sin(lerp * Mathf.PI);
                    dragScript.AddForce(cos * randomForce);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (fsm.UpdateAndChange(out var prev, out var next))
        {
            // A new direction is drawn on each entry to the moving state, with magnitude 20.
            if (next != State.Idle)
            {
                var randomAngle = UnityEngine.Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
                randomForce = new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle)) * 20;
            }
        }
    }
}
