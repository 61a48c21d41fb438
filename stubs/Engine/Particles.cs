// Stand-in for Unity's particle system: it keeps the emission flag the code sets.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }
}
