// Stand-in for the Unity engine: AudioSource, play state only (no sound).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        bool playing;
        [System.NonSerialized] int lastFrame = -1;
        float elapsed;

        // True until Stop or, with a clip that does not loop, until clip.length / |pitch| has passed.
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            elapsed = 0f;
        }

        public void Stop()
        {
            playing = false;
            elapsed = 0f;
        }

        internal void Advance(float dt)
        {
            // As Unity's, a source with playOnAwake starts when its object becomes active or it is enabled (not advanced last frame).
            if (playOnAwake && Engine.frameCount != lastFrame + 1)
            {
                Play();
            }
            lastFrame = Engine.frameCount;
            if (!playing || clip == null || loop || pitch == 0f)
            {
                return;
            }
            elapsed += dt;
            if (elapsed >= clip.length / Mathf.Abs(pitch))
            {
                playing = false;
                elapsed = 0f;
            }
        }

        // Makes a "One shot audio" object that plays the clip and is destroyed after it, as Unity does.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                return;
            }
            GameObject g = new GameObject("One shot audio");
            g.transform.position = position;
            AudioSource source = g.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(g, clip.length);
        }
    }
}
