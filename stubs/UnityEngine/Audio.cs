// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource, AudioListener): they keep what is set on
// them and whether a source plays; no sound is made. The engine itself is not rebuilt.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }

        /// <summary>Playing from Play until Stop; a source with no clip plays nothing.</summary>
        public bool isPlaying { get { return m_Playing && clip != null; } }

        public void Play() { m_Playing = clip != null; }
        public void Stop() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The master volume of every sound, 0..1.</summary>
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
