// Stand-in for the Unity engine's ParticleSystem: it keeps its time; no particles are made.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float time { get; set; }

        /// <summary>Starts emitting; with no particles here there is nothing to start.</summary>
        public void Play()
        {
        }

        /// <summary>Fast-forwards by t seconds, from the start when restart is set.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
        }
    }
}
