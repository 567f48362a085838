// Stand-in for the UpArpu ad SDK: delivers the SDK's callbacks on Unity's main thread, a frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UpArpuAds.Api
{
    internal sealed class UpArpuCallbacks : MonoBehaviour
    {
        private static readonly List<Action> tasks = new List<Action>();
        private static UpArpuCallbacks instance;

        internal static void Post(Action task)
        {
            lock (tasks)
            {
                tasks.Add(task);
            }
            if (instance == null)
            {
                instance = new GameObject("UpArpuCallbacks").AddComponent<UpArpuCallbacks>();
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
                Post(() =>
                {
                    steps[index]();
                    PostStep(steps, index + 1);
                });
            }
        }

        internal static void Log(string message)
        {
            if (UpArpuSDKAPI.logDebug)
            {
                Debug.Log("[UpArpu] " + message);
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
