// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener. Nothing is heard; a source
// knows whether it plays (until stopped). Not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public bool isPlaying => playing;
    }
}
