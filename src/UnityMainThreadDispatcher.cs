/*
 * Thread-handoff queue: actions run in the order they were queued, and the lock is held only
 * around queue access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 把其他线程的回调交给主线程：Enqueue 可在任意线程调用，Update 中依次执行。
/// Instance 第一次须在主线程调用（HTTPRequest 的构造即是），以便在场景中建好它。
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    static UnityMainThreadDispatcher instance;
    readonly Queue<Action> actions = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        // Not locked; creating GameObjects works only on the main thread, which is why the first
        // call must come from there.
        if (instance == null)
        {
            GameObject go = new GameObject("UnityMainThreadDispatcher");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityMainThreadDispatcher>();
        }
        return instance;
    }

    public void Enqueue(Action action)
    {
        lock (actions)
        {
            actions.Enqueue(action);
        }
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (actions)
            {
                if (actions.Count == 0)
                {
                    return;
                }
                action = actions.Dequeue();
            }
            // Runs outside the lock so an action may Enqueue more, and those run in the same
            // Update because the loop drains until empty. An action that throws stops this frame's
            // draining, and the rest wait for the next frame.
            action();
        }
    }
}
