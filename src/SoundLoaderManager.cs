using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds from the GameManager object: effects on one AudioSource, music on a
/// second one, and the SpecialSounds registered on their hosts. A SoundNames value is the index of
/// its Resources path in AllSounds.testSound. Every sound is scaled by the settings volume:
/// SetSoundVolume applies it to the next effect, the running music and every special sound.
/// </summary>
public class SoundLoaderManager : MonoBehaviour
{
    private const float fadeTime = 1f;

    private AudioSource fxSource;
    private AudioSource loopSource;
    /// <summary>
    /// The music's own level (0 to 1) while it fades; its AudioSource plays at this times the
    /// settings volume.
    /// </summary>
    private float loopLevel = 1f;
    private Coroutine loopFade;
    private List<SpecialSounds> specialSounds = new List<SpecialSounds>();

    private float soundVolume = 1f;
    public float SoundVolume
    {
        get { return soundVolume; }
    }

    void Awake()
    {
        fxSource = gameObject.AddComponent<AudioSource>();
        loopSource = gameObject.AddComponent<AudioSource>();
        loopSource.loop = true;
    }

    public void InitializeSoundManager(float volume)
    {
        SetSoundVolume(volume);
    }

    public void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        fxSource.volume = soundVolume;
        loopSource.volume = loopLevel * soundVolume;

        // Sounds whose host was destroyed with its scene are dropped.
        specialSounds.RemoveAll(sound => sound.source == null);
        foreach (SpecialSounds sound in specialSounds)
        {
            sound.SetVolume(sound.GetVolume());
        }
    }

    /// <summary>
    /// With stopPrevious the clip replaces the effect playing now; without it the clip plays over
    /// it (e.g. the gear shift over the blow-off valve).
    /// </summary>
    public void AddFxSound(SoundNames soundName, bool stopPrevious = true)
    {
        AddFxSound(GetClip(soundName), stopPrevious);
    }

    public void AddFxSound(AudioClip clip, bool stopPrevious = true)
    {
        fxSource.volume = soundVolume;
        if (stopPrevious)
        {
            fxSource.clip = clip;
            fxSource.Play();
        }
        else
        {
            fxSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Starts a music clip in place of the current one: at full level, or from silence over a
    /// second with fadeIn; it repeats only with loop.
    /// </summary>
    public void AddLoopSound(SoundNames soundName, bool fadeIn = false, bool loop = false)
    {
        StopLoopFade();
        loopSource.clip = GetClip(soundName);
        loopSource.loop = loop;
        SetLoopLevel(fadeIn ? 0f : 1f);
        loopSource.Play();
        if (fadeIn)
        {
            loopFade = StartCoroutine(FadeLoop(1f));
        }
    }

    /// <summary>
    /// Fades the music out over a second (in real time, so also while the game is paused), then
    /// stops it.
    /// </summary>
    public void FadeOutLoop()
    {
        StopLoopFade();
        loopFade = StartCoroutine(FadeLoop(0f));
    }

    /// <summary>
    /// Gives the sound an AudioSource on host (unless it came with one) and starts it there.
    /// </summary>
    public void AddSpecialSound(SpecialSounds sound, GameObject host, bool loop)
    {
        AudioSource source = sound.source;
        if (source == null)
        {
            source = host.AddComponent<AudioSource>();
        }
        sound.Attach(source, this, loop);

        specialSounds.RemoveAll(s => s.source == null);
        specialSounds.Add(sound);
    }

    private AudioClip GetClip(SoundNames soundName)
    {
        return Resources.Load<AudioClip>(GameManager.Instance.AllGameSounds.GetSoundName(soundName));
    }

    private void SetLoopLevel(float level)
    {
        loopLevel = level;
        loopSource.volume = loopLevel * soundVolume;
    }

    private void StopLoopFade()
    {
        if (loopFade != null)
        {
            StopCoroutine(loopFade);
            loopFade = null;
        }
    }

    private IEnumerator FadeLoop(float target)
    {
        while (loopLevel != target)
        {
            SetLoopLevel(Mathf.MoveTowards(loopLevel, target, Time.unscaledDeltaTime / fadeTime));
            yield return null;
        }

        if (target == 0f)
        {
            loopSource.Stop();
        }
        loopFade = null;
    }
}
