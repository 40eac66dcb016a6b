// Stand-in for Unity's audio (the engine does not run here): AudioSource and AudioClip hold their
// values; a source "plays" for its clip's length (or until stopped when looping); no sound.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        // Playing from Play() until Stop(), or until the clip's length has passed when not looping.
        public bool isPlaying
        {
            get
            {
                if (playing && clip != null && !loop && Time.realtimeSinceStartup - startedAt >= clip.length / Math.Max(Math.Abs(pitch), 0.01f))
                    playing = false;
                return playing && clip != null;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop() => playing = false;

        internal override void OnEngineDisable()
        {
            playing = false;
        }
    }
}
