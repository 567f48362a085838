// Stand-in for the ByteDance Union ad SDK: UnityDispatcher, which runs the SDK's callbacks on Unity's main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// Tasks posted now run in the next frame's Update; a task posted while they run waits a frame more.
    /// </summary>
    public sealed class UnityDispatcher : MonoBehaviour
    {
        private static readonly List<Action> tasks = new List<Action>();
        private static UnityDispatcher instance;

        public static void PostTask(Action task)
        {
            lock (tasks)
            {
                tasks.Add(task);
            }
            if (instance == null)
            {
                instance = new GameObject("UnityDispatcher").AddComponent<UnityDispatcher>();
            }
        }

        // Each step a frame after the one before, as the SDK reports a playing ad.
        internal static void PostSteps(params Action[] steps)
        {
            PostStep(steps, 0);
        }

        private static void PostStep(Action[] steps, int index)
        {
            if (index < steps.Length)
            {
                PostTask(() =>
                {
                    steps[index]();
                    PostStep(steps, index + 1);
                });
            }
        }

        private void Update()
        {
            Action[] run;
            lock (tasks)
            {
                run = tasks.ToArray();
                tasks.Clear();
            }
            foreach (var task in run)
            {
                task();
            }
        }

        private void OnDestroy()
        {
            lock (tasks)
            {
                tasks.Clear();
            }
        }
    }
}
