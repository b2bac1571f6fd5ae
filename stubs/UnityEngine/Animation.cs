// Stand-in for the Unity engine: Animation, named clips with a length that play, loop and stop (nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();

        // Host: adds (or replaces) a clip.
        public void AddClip(string name, float length, bool loop)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState(name, length, loop));
        }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return states.Exists(s => s.playing); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        // Plays the first clip.
        public bool Play()
        {
            // Unity's Play() plays the default clip (Animation.clip); this stub has no default
            // clip and plays the first clip added instead.
            return states.Count > 0 && Play(states[0].name);
        }

        // Stops the others; a clip already playing goes on from where it is.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState s in states)
            {
                if (s != state && s.playing)
                {
                    s.playing = false;
                    s.time = 0f;
                }
            }
            state.playing = true;
            return true;
        }

        /// <summary>
        /// Unlike Unity, which fades this clip in and the others out over 0.3 seconds, this stub
        /// switches at once, as Play does.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        // Stops and rewinds every clip.
        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                s.Advance(dt);
            }
        }

        internal override void CopyState(Component source, Dictionary<Object, Object> map)
        {
            states = ((Animation)source).states.ConvertAll(s => s.Copy());
        }
    }
}
