// Stand-in for the Unity engine (UnityEngine): Animator (parameters and the current state per layer, which the
// host or CrossFade/Play sets), Animation (which clip plays), clips and states. Nothing is animated. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        // A state answers to its full path ("Base Layer.Walk") and to its short name ("Walk").
        public bool IsName(string name) =>
            this.name != null && (this.name == name || this.name.EndsWith("." + name) || name.EndsWith("." + this.name));
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public float speed { get; set; } = 1f;
        float lookAtWeight;
        public int layerCount { get; private set; } = 1;

        // FNV-1a over the name's characters: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            int hash = unchecked((int)h);
            lock (hashedNames) hashedNames[hash] = name;
            return hash;
        }

        /// <summary>
        /// An unknown parameter is created on first set; Unity warns that the parameter does not
        /// exist and changes nothing.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        /// <summary>
        /// A trigger is a bool that stays set until SetBool clears it, whereas Unity resets a
        /// trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            states.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>
        /// The state switches at once and transitionDuration is ignored, whereas Unity blends over
        /// that time.
        /// </summary>
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1) => Play(stateNameHash, layer);
        public void Play(int stateNameHash, int layer = -1)
        {
            string name;
            lock (hashedNames) hashedNames.TryGetValue(stateNameHash, out name);
            SetState(layer, name, stateNameHash, 0f);
        }

        internal void SetState(int layer, string name, int hash, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            states[layer] = new AnimatorStateInfo { name = name, nameHash = hash, normalizedTime = normalizedTime };
            if (layer >= layerCount) layerCount = layer + 1;
        }
    }

    public class AnimationClip : Object { }

    // A view on one clip slot of an Animation.
    public class AnimationState
    {
        readonly Animation owner;
        readonly string name;
        internal AnimationState(Animation owner, string name) { this.owner = owner; this.name = name; }
        public float speed { get => owner.SpeedOf(name); set => owner.speeds[name] = value; }
    }

    public class Animation : Behaviour
    {
        internal readonly Dictionary<string, float> speeds = new Dictionary<string, float>();
        string playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Any name gives a state view here, whereas Unity returns null for a clip the component
        /// does not hold.
        /// </summary>
        public AnimationState this[string name] => new AnimationState(this, name);
        internal float SpeedOf(string name) => speeds.TryGetValue(name, out float s) ? s : 1f;

        public bool Play(string animation)
        {
            playing = animation;
            // Any name plays and true is returned, whereas Unity returns false when there is no
            // such clip.
            return true;
        }
        public void Stop() => playing = null;
        // A clip plays until stopped or replaced.
        public bool IsPlaying(string name) => playing != null && playing == name;
    }
}
