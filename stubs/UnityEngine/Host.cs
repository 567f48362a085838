// Stand-in for Unity's engine: the part Unity's player plays (frame stepping, pause/focus, reset between tests).
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        // Other parts of the stand-in (event system, loaded bundles...) clear their static state here.
        internal static event Action Resetting;

        // Destroys every object (OnDestroy called), clears coroutines, Time, Input, Screen, log handlers and recorded calls.
        public static void Reset()
        {
            Scene.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Collider2D.Reset();
            AndroidJavaObject.Reset();
            GUI.BeginFrame();
            Resetting?.Invoke();
        }

        // One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, mouse and visibility messages, OnGUI, destroys.
        public static void Step(float deltaTime = 1f / 60f) { Scene.Step(deltaTime); }

        // Steps frames (sleeping ~1 ms between, so background threads progress) until done() or the real-time timeout.
        public static bool StepUntil(Func<bool> done, float timeoutSeconds = 10f, float deltaTime = 1f / 60f)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > timeoutSeconds) return done();
                Step(deltaTime);
                Thread.Sleep(1);
            }
            return true;
        }

        public static void ApplicationPause(bool paused) { Scene.SendToAll("OnApplicationPause", paused); }

        public static void ApplicationFocus(bool focus) { Scene.SendToAll("OnApplicationFocus", focus); }
    }
}
