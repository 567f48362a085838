// Stand-in for Unity's engine: ParticleSystem (its main module's start size) and AudioSource.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        MinMaxCurve m_StartSize = 1f;

        public MainModule main { get { return new MainModule(this); } }

        // A view on the particle system: assigning through a copy still writes to it.
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public MinMaxCurve startSize
            {
                get { return m_System.m_StartSize; }
                set { m_System.m_StartSize = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    public sealed class AudioSource : Behaviour
    {
    }
}
