// Stand-in for the Unity engine: ParticleSystem, play state only (no particles).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        // Plays the child systems too, as Unity's Play().
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = false;
            }
        }
    }
}
