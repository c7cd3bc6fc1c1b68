// Stand-in for the Unity engine: audio clips, sources and the listener; they hold their settings, no sound plays.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Length in seconds; blank clips count as one second.
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        float m_StartTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { m_StartTime = Time.time; }
        public void Stop() { m_StartTime = -1f; }
        // Playing from Play until Stop, or until a clip that does not loop has run its length.
        public bool isPlaying => m_StartTime >= 0f && clip != null && (loop || Time.time - m_StartTime < clip.length);
    }

    public sealed class AudioListener : Behaviour { }
}
