// Stand-in for the Unity engine: AnimationState, one named clip of an Animation and its play state.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal string m_Name;
        internal float m_Length;
        /// <summary>
        /// Only looping and play-once clips are modelled here, through a loop flag. Unity's
        /// AnimationState has a wrapMode instead, which also allows ping-pong and clamping.
        /// </summary>
        internal bool loop;
        internal bool playing;

        public float time;
        public float speed = 1f;

        internal AnimationState(string name, float length, bool loop)
        {
            m_Name = name;
            m_Length = length;
            this.loop = loop;
        }

        public string name { get { return m_Name; } }
        public float length { get { return m_Length; } }

        public bool enabled
        {
            get { return playing; }
            set { playing = value; }
        }

        public float normalizedTime
        {
            get { return m_Length > 0f ? time / m_Length : 0f; }
            set { time = value * m_Length; }
        }

        public float normalizedSpeed
        {
            get { return m_Length > 0f ? speed / m_Length : 0f; }
            set { speed = value * m_Length; }
        }

        internal AnimationState Copy()
        {
            AnimationState s = new AnimationState(m_Name, m_Length, loop);
            s.time = time;
            s.speed = speed;
            s.playing = playing;
            return s;
        }

        internal void Advance(float dt)
        {
            if (!playing)
            {
                return;
            }
            time += speed * dt;
            if (loop)
            {
                if (m_Length > 0f)
                {
                    time = Mathf.Repeat(time, m_Length);
                }
            }
            else if ((speed >= 0f && time >= m_Length) || (speed < 0f && time <= 0f))
            {
                playing = false;
                time = 0f;
            }
        }
    }
}
