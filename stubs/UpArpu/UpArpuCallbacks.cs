// Stand-in for the UpArpu ad SDK: delivers the SDK's callbacks on Unity's main thread, a frame after the call.
using System;
using ByteDance.Union;
using UnityEngine;

namespace UpArpuAds.Api
{
    // The frame-later delivery is the same as the Union SDK stand-in's dispatcher, so it hands on to it.
    internal static class UpArpuCallbacks
    {
        internal static void Post(Action task)
        {
            UnityDispatcher.PostTask(task);
        }

        internal static void PostSteps(params Action[] steps)
        {
            UnityDispatcher.PostSteps(steps);
        }

        internal static void Log(string message)
        {
            if (UpArpuSDKAPI.logDebug)
            {
                Debug.Log("[UpArpu] " + message);
            }
        }
    }
}
