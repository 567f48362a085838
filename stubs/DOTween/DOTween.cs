// Stand-in for the DOTween tween engine: tweens, sequences, eases and loops, advanced every frame by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden object DOTween makes on its first tween; its Update advances every live tween by Time.deltaTime.
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
        }

        internal static void Remove(Tween t) { s_Tweens.Remove(t); }

        void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.Advance(Time.deltaTime))
                    s_Tweens.Remove(t);
            }
        }

        // The scene is gone (Host.Reset): its tweens go with it.
        void OnDestroy()
        {
            if (s_Instance == this)
                s_Tweens.Clear();
        }
    }
}

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutElastic }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;

        internal abstract float Duration { get; }

        // Moves to elapsed + deltaTime; true once every loop has played.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            return Goto(elapsed);
        }

        internal bool Goto(float time)
        {
            float d = Duration;
            bool done = loops >= 0 && time >= d * loops;
            int loop = d <= 0 ? 0 : (int)(time / d);
            float t = d <= 0 ? 1 : (time - loop * d) / d;
            if (done)
            {
                loop = Math.Max(loops - 1, 0);
                t = 1;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            Apply(t, loopType == LoopType.Incremental ? loop : 0);
            return done;
        }

        // t: 0..1 within the current loop; offset: loops already added (Incremental).
        internal abstract void Apply(float t, int offset);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    const float p = 0.3f;
                    return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - p / 4) * (2 * Mathf.PI) / p) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float m_Duration;
        readonly Action m_Start;
        readonly Action<float> m_Set;
        bool m_Started;

        // start reads the target's value when the tween first plays; set applies a 0..1 (or beyond) position to it.
        internal Tweener(float duration, Action start, Action<float> set)
        {
            m_Duration = duration;
            m_Start = start;
            m_Set = set;
            DOTweenComponent.Add(this);
        }

        internal override float Duration { get { return m_Duration; } }

        internal override void Apply(float t, int offset)
        {
            if (!m_Started)
            {
                m_Started = true;
                if (m_Start != null) m_Start();
            }
            m_Set(offset + Evaluate(ease, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();
        float m_Duration;

        internal Sequence() { ease = Ease.Linear; DOTweenComponent.Add(this); }

        internal override float Duration { get { return m_Duration; } }

        // The tween now plays inside the sequence, after what is already there.
        public Sequence Append(Tween t)
        {
            DOTweenComponent.Remove(t);
            m_Items.Add(new KeyValuePair<float, Tween>(m_Duration, t));
            m_Duration += t.Duration * Math.Max(t.loops, 1);
            return this;
        }

        internal override void Apply(float t, int offset)
        {
            float time = Evaluate(ease, t) * m_Duration;
            foreach (var item in m_Items)
            {
                if (time >= item.Key)
                    item.Value.Goto(time - item.Key);
            }
        }
    }

    public static class DOTween
    {
        // A tween of no target: setter gets each value from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(duration, null, p => setter(Mathf.LerpUnclamped(startValue, endValue, p)));
        }

        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops -1 plays for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }
}
