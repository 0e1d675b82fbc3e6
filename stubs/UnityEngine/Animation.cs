// Stand-in for the Unity engine (UnityEngine): Animator (parameters and the current state per layer, which the
// host or CrossFade/Play sets), Animation (which clip plays), clips and states. Nothing is animated. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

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
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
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

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int i) ? i : 0;

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            states.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1) => Play(stateNameHash, layer);
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer);
        public void Play(string stateName, int layer = -1) => SetState(layer, stateName, StringToHash(stateName), 0f);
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

    public class AnimationClip : Object
    {
        // Seconds; 0 (unknown) means a clip that plays until stopped.
        public float length { get; set; }
    }

    // A view on one clip slot of an Animation.
    public class AnimationState
    {
        readonly Animation owner;
        internal AnimationState(Animation owner, string name) { this.owner = owner; this.name = name; }
        public string name { get; }
        public AnimationClip clip => owner.GetClip(name);
        public float speed { get => owner.SpeedOf(name); set => owner.speeds[name] = value; }
        public float length => clip != null ? clip.length : 0f;
    }

    public class Animation : Behaviour
    {
        internal readonly Dictionary<string, float> speeds = new Dictionary<string, float>();
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string playing;
        float startTime;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => new AnimationState(this, name);
        internal float SpeedOf(string name) => speeds.TryGetValue(name, out float s) ? s : 1f;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public AnimationClip GetClip(string name) =>
            clips.TryGetValue(name, out AnimationClip c) ? c : clip != null && clip.name == name ? clip : null;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            playing = animation;
            startTime = Time.time;
            return true;
        }
        public void Stop() => playing = null;
        public void Stop(string name) { if (playing == name) playing = null; }

        // A clip of known length that does not loop ends once its length has played at its speed.
        public bool isPlaying
        {
            get
            {
                if (playing == null) return false;
                AnimationState s = this[playing];
                if (s.length > 0 && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong
                    && (Time.time - startTime) * Mathf.Abs(s.speed) >= s.length) playing = null;
                return playing != null;
            }
        }
        public bool IsPlaying(string name) => isPlaying && playing == name;
    }
}
