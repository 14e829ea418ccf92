// Stand-in for the Unity engine's rendering, sound and animation components (Renderer, Material,
// Camera, AudioSource, AudioClip, ParticleSystem, Animation, AnimationState, AnimationClip): nothing
// is drawn or heard; they keep the state that the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Material : Object {
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material material;
    }

    public class Camera : Behaviour {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even past the clip's end, unlike Unity, where it turns
        /// false once a non-looping clip finishes.
        /// </summary>
        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component {
        public bool enableEmission = true;
    }

    public enum WrapMode {
        Loop,
        Once,
    }

    public enum PlayMode {
        StopAll,
    }

    public class AnimationClip : Object {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState {
        public float speed = 1f;
        internal AnimationClip clip;
        internal float time;
        internal bool playing;
    }

    public class Animation : Behaviour {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] {
            get { return states.TryGetValue(name, out AnimationState state) ? state : null; }
        }

        public void AddClip(AnimationClip clip, string newName) {
            states[newName] = new AnimationState { clip = clip };
        }

        public void Play(string animation) {
            Begin(animation, true);
        }

        /// <summary>
        /// fadeLength and mode are ignored and the clip takes over at once, whereas Unity blends it
        /// in over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode) {
            Begin(animation, false);
        }

        public bool IsPlaying(string name) {
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        // Stops the others; only Play restarts a clip that is already playing.
        private void Begin(string name, bool restart) {
            AnimationState state = this[name];
            if (state == null) {
                return;
            }
            foreach (AnimationState other in states.Values) {
                other.playing = other == state && other.playing;
            }
            if (restart || !state.playing) {
                state.time = 0f;
            }
            state.playing = true;
        }

        internal void Advance(float dt) {
            foreach (AnimationState state in states.Values.Where(s => s.playing)) {
                state.time += dt * state.speed;
                state.playing = state.clip.wrapMode != WrapMode.Once || state.time < state.clip.length;
            }
        }

        internal override Component Copy() {
            var copy = (Animation)base.Copy();
            copy.states = states.ToDictionary(p => p.Key, p => new AnimationState { speed = p.Value.speed, clip = p.Value.clip });
            return copy;
        }
    }
}
