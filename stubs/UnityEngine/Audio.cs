// Stand-in for the Unity engine, written from the game's calls; not Unity's code.

namespace UnityEngine
{
    /// <summary>
    /// A sound asset: a name and a length in seconds.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        /// <summary>
        /// A silent clip of lengthSamples samples per channel at frequency samples per second.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays a clip; state only. isPlaying stays true for the clip's length in game time after Play,
    /// or until Stop when looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private bool Playing;
        private float StartedAt;
        private float Length;

        public bool isPlaying
        {
            get { return Playing && (loop || Time.time < StartedAt + Length); }
        }

        /// <summary>
        /// Starts the clip from its beginning; with no clip nothing plays.
        /// </summary>
        public void Play()
        {
            Playing = clip != null;
            StartedAt = Time.time;
            Length = clip != null ? clip.length : 0f;
        }

        public void Stop()
        {
            Playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A sound mixer asset; present so the namespace exists, no behaviour.
    /// </summary>
    public class AudioMixer : Object
    {
    }
}
