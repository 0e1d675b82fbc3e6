// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener. Nothing is heard; a source
// knows what it plays and for how long. Not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; 0 (unknown) means a clip that plays until stopped.
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay) { playing = true; startTime = Time.realtimeSinceStartup + delay; }
        public void Stop() => playing = false;

        // A clip of known length that does not loop ends once it has played at its pitch.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0
                    && (Time.realtimeSinceStartup - startTime) * Mathf.Abs(pitch) >= clip.length) playing = false;
                return playing;
            }
        }
    }
}
