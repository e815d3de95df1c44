/*
 * Coordinates a cabbage's leaves: torque from a grabbed leaf spreads to the other living leaves,
 * growing weaker with index distance, and only the first living leaf in depth order may be
 * grabbed. Once one leaf or none remains alive, the step counts as a success and the last leaf is
 * made to fall as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChouMoveScript : MonoBehaviour
{
    private List<Leaf> leaves = new List<Leaf>();

    void Start()
    {
        GetComponentsInChildren(leaves);

        // Sorted by z so that list order is depth order; the index distance in FixedUpdate and the
        // first-alive choice in LateUpdate both rely on this.
        leaves.Sort((leaf0, leaf1) =>
        {
            var pos0 = leaf0.transform.position;
            var pos1 = leaf1.transform.position;
            return pos0.z.CompareTo(pos1.z);
        });
    }

    int GetAliveCount()
    {
        int count = 0;

        for (int i = 0; i < leaves.Count; i++)
        {
            if (leaves[i].fsm.currentState == Leaf.State.Alive)
            {
                count++;
            }
        }

        return count;
    }

    void FixedUpdate()
    {
        int aliveCount = GetAliveCount();

        float grabTorqueSum = 0.0f;

        int indexOfGrabbed = -1;

        for (int i = 0; i < leaves.Count; i++)
        {
            var e = leaves[i];
            // Sums every leaf's reported grab torque; a leaf that is not being twisted reports 0.
            grabTorqueSum += e.grabTorque;
            if (e.isGrabbed && indexOfGrabbed == -1)
            {
                indexOfGrabbed = i;
            }
        }

        int counter = 0;

        for (int i = 0; i < leaves.Count; i++)
        {
            var e = leaves[i];
            if (e.fsm.currentState != Leaf.State.Alive)
            {
                continue;
            }

            if (!e.isGrabbed)
            {
                var rb = e.GetComponent<Rigidbody2D>();
                // Torque falls off as one over index distance: with the grab at index 2, index 3
                // gets the full sum and index 4 gets half. With no leaf grabbed the index is -1,
                // so index 0 gets the full sum and index 1 gets half.
                var distance = Mathf.Abs(i - indexOfGrabbed);
                var f = 1.0f / distance;
                rb.AddTorque(grabTorqueSum * f);
            }

            counter++;
        }
    }

    void LateUpdate()
    {
        Leaf firstAlive = null;
        
        for (int i = 0; i < leaves.Count; i++)
        {
            var leaf = leaves[i];

            if (leaf.fsm.currentState == Leaf.State.Alive && firstAlive == null)
            {
                firstAlive = leaf;
            }
        }

        for (int i = 0; i < leaves.Count; i++)
        {
            leaves[i].grabOnPressed = leaves[i] == firstAlive;
        }

        int aliveCount = GetAliveCount();
        
        // The lone survivor is sent to Dead too, so it falls off without being pulled.
        if (aliveCount == 1)
        {
            for (int i = 0; i < leaves.Count; i++)
            {
                var e = leaves[i];
                if (e.fsm.currentState == Leaf.State.Alive)
                {
                    e.fsm.SetTarget(Leaf.State.Dead);
                }
            }
        }

        StepState.instance.success = aliveCount <= 1;
        // Task 0 is finished as soon as fewer leaves are alive than exist.
        if (aliveCount < leaves.Count)
        {
            FindObjectOfType<TaskMessageSequence>().FinishTask(0);
        }

    }
}
