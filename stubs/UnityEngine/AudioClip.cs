// Stand-in for the Unity engine: AudioClip, a sound asset with a name and a length (no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_Length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        public float length { get { return m_Length; } }
    }
}
