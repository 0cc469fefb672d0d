using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions posted from worker threads on the main thread, in the next Update.
/// </summary>
public class UnityThread : MonoBehaviour
{
    public static UnityThread instance;

    private static readonly List<Action> actionQueue = new List<Action>();
    private readonly List<Action> running = new List<Action>();

    private void Awake()
    {
        instance = this;
    }

    public static void executeInUpdate(Action action)
    {
        if (action == null)
        {
            throw new ArgumentNullException("action");
        }
        lock (actionQueue)
        {
            actionQueue.Add(action);
        }
    }

    private void Update()
    {
        lock (actionQueue)
        {
            // Actions are copied out under the lock and run after it is released. An action may
            // then post more work without blocking, and that work runs in the next Update.
            running.AddRange(actionQueue);
            actionQueue.Clear();
        }
        foreach (Action action in running)
        {
            // A throwing action is logged, and the rest still run.
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        running.Clear();
    }
}
