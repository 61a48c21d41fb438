// Stand-in for Unity's particle system: nothing is emitted; it keeps the values the code sets.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public float startDelay { get; set; }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }
}
