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
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }
    }

    public sealed class AudioListener : Behaviour { }
}
