// Stand-in for the Unity engine: sound and animation state only (AudioClip, AudioSource, Animation, AnimationState).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Stand-in constructor: the host makes clips by name and length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            AudioSource o = (AudioSource)source;
            clip = o.clip;
            loop = o.loop;
            volume = o.volume;
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public bool isPlaying { get; private set; }

        // The state of the named animation, made on first use.
        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a new state here, where Unity gives null for a clip the
                // Animation does not hold.
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState { name = name };
                    states[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            // Always starts playing and returns true, even with no default clip, where Unity
            // returns false; isPlaying then stays true until Stop.
            isPlaying = true;
            return true;
        }

        public bool Play(string animation)
        {
            AnimationState unused = this[animation];
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            foreach (KeyValuePair<string, AnimationState> pair in ((Animation)source).states)
            {
                this[pair.Key].speed = pair.Value.speed;
            }
        }
    }
}
