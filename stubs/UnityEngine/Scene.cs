// Stand-in for Unity's engine: the one scene, its messages, coroutines and frame loop (driven by Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        // While above zero, new GameObjects are assets (prefabs): outside the scene, never awake.
        internal static int buildingAssets;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_Methods.TryGetValue(type, out var cache)) s_Methods[type] = cache = new Dictionary<string, MethodInfo>();
            if (cache.TryGetValue(name, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return cache[name] = m;
        }

        // Calls a message (Awake, Update, OnMouseDown...) if the component's type has it; an IEnumerator result runs as a coroutine.
        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length != args.Length) Array.Resize(ref args, ps.Length);
            try
            {
                var r = m.Invoke(c, args);
                // Any message that returns an IEnumerator runs as a coroutine here; Unity does
                // this only for some messages, such as Start, and not for Awake or Update.
                if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException, c);
                return null;
            }
        }

        // Brings every component of the object and its children in line with its active state (Awake, OnEnable, OnDisable).
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Activate(c);
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            if (c.m_Destroyed) return;
            bool active = c.m_GameObject.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
                if (c.m_Destroyed) return;
                active = c.m_GameObject.activeInHierarchy;
            }
            bool on = active && (!(c is Behaviour b) || b.m_Enabled);
            if (on != c.m_EnabledState)
            {
                c.m_EnabledState = on;
                Send(c, on ? "OnEnable" : "OnDisable");
            }
            if (!active && c is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (var c in go.m_Components.ToArray()) Kill(c);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.m_Destroyed = true;
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                Kill(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.m_EnabledState)
            {
                c.m_EnabledState = false;
                Send(c, "OnDisable");
            }
            if (c.m_Awoken) Send(c, "OnDestroy");
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) StopCoroutines(mb);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        // Runs the coroutine (and the IEnumerators it yields, innermost first) to its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                var top = co.m_Stack.Peek();
                try
                {
                    if (!top.MoveNext()) { co.m_Stack.Pop(); continue; }
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    break;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitStart = Time.time;
                return;
            }
            co.m_Done = true;
            coroutines.Remove(co);
        }

        enum Phase { Fixed, Update, End }

        static bool Ready(Coroutine co, Phase phase)
        {
            var w = co.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.End;
            if (phase != (w is WaitForFixedUpdate ? Phase.Fixed : Phase.Update) || Time.frameCount <= co.m_WaitFrame) return false;
            if (w is WaitForSeconds s) return Time.time - co.m_WaitStart >= s.m_Seconds;
            if (w is CustomYieldInstruction c) return !c.keepWaiting;
            if (w is AsyncOperation a) return a.isDone;
            if (w is Coroutine inner) return inner.m_Done;
            return true;
        }

        static void Resume(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner == null || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    coroutines.Remove(co);
                }
                else if (Ready(co, phase)) Advance(co);
            }
        }

        // ---- frame ----
        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy) list.AddRange(go.m_Components);
            return list;
        }

        static void SendAll(List<Component> comps, string name, bool startedOnly)
        {
            foreach (var c in comps)
                if (c.m_EnabledState && !c.m_Destroyed && (c.m_Started || !startedOnly)) Send(c, name);
        }

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            var comps = Live();
            foreach (var c in comps)
            {
                if (!c.m_EnabledState || c.m_Destroyed || c.m_Started) continue;
                c.m_Started = true;
                Send(c, "Start");
            }
            // FixedUpdate runs exactly once per step here, on the step's own time, whereas Unity
            // runs it on a fixed timestep, zero or more times a frame.
            SendAll(comps, "FixedUpdate", true);
            Resume(Phase.Fixed);
            SendAll(comps, "Update", true);
            Resume(Phase.Update);
            SendAll(comps, "LateUpdate", true);
            // Mouse messages come after LateUpdate here; in Unity's frame order they come before
            // Update.
            Collider2D.SendMouseEvents();
            Renderer.SendVisibility();
            GUI.BeginFrame();
            // OnGUI is sent once per step here, while Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            SendAll(Live(), "OnGUI", false);
            Resume(Phase.End);
            foreach (var pair in pendingDestroy.ToArray())
                if (pair.Value <= Time.time)
                {
                    pendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && c is MonoBehaviour) Send(c, name, arg);
        }

        internal static void Reset()
        {
            // OnDestroy may make new objects (a singleton asked for again): those go too.
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
                foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
        }
    }
}
