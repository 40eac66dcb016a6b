// Stand-in for Unity's audio (the engine does not run here): AudioSource and AudioClip hold their
// values; a source "plays" for its clip's length (or until stopped when looping); no sound.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public float panStereo;
        public float minDistance = 1;
        public float maxDistance = 500;
        public bool ignoreListenerPause;

        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float startedAt;

        public float time
        {
            get { return playing ? Time.realtimeSinceStartup - startedAt : 0; }
            set { startedAt = Time.realtimeSinceStartup - value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null)
                    return false;
                if (!loop && Time.realtimeSinceStartup - startedAt >= clip.length / Math.Max(Math.Abs(pitch), 0.01f))
                    playing = false;
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Play(ulong delay) => Play();

        public void PlayDelayed(float delay) => Play();

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop() => playing = paused = false;

        public void Pause() => paused = playing;

        public void UnPause() => paused = false;

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        internal override void OnEngineDisable()
        {
            playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
