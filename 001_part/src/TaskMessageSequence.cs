/*
 * Tracks a list of task messages and shows them in the base bubble layer. StartTask and FinishTask
 * change a task's state and mark the list dirty, and the next Update pushes the started tasks'
 * messages or clears the layer when none is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TaskMessageSequence : MonoBehaviour
{
    [Serializable]
    public class TaskMessageItem
    {
        public enum State
        {
            NotStarted,
            Started,
            Finished
        }

        public BubbleMessage message;
        internal State state;
    }

    public List<TaskMessageItem> tasks = new List<TaskMessageItem>();

    private bool hasChanged;


    private void Start()
    {
        // Needs at least one task in the list, or this index throws.
        StartTask(0);
    }

    private void Update()
    {
        if (hasChanged)
        {
            bool hasStartedTask = false;
            for (int i = 0; i < tasks.Count; ++i)
            {
                // With several started tasks, each is set in index order, so the highest-index one
                // ends up shown.
                if (tasks[i].state == TaskMessageItem.State.Started)
                {
                    BubbleMessages.instance.baseLayer.SetMessage(tasks[i].message);
                    hasStartedTask = true;
                }
            }
            if (!hasStartedTask)
            {
                BubbleMessages.instance.baseLayer.ClearMessage(BubbleClearMode.LeavePersistent);
            }

            hasChanged = false;
        }
    }


    public void StartTask(int id)
    {
        if (tasks[id].state == TaskMessageItem.State.Started)
        {
            return;
        }

        tasks[id].state = TaskMessageItem.State.Started;
        hasChanged = true;
    }
   

    public void FinishTask(int id)
    {
        if (tasks[id].state == TaskMessageItem.State.Finished)
        {
            return;
        }

        tasks[id].state = TaskMessageItem.State.Finished;
        hasChanged = true;
    }
}
