using UnityEngine;

/// <summary>
/// One clip on its own AudioSource, driven by its owner (engine loops, skid, nitro...). The source
/// is the one given here, or one SoundLoaderManager.AddSpecialSound adds to the host object, so no
/// other member may be used before that call. The volume set here is scaled by the settings volume.
/// </summary>
public class SpecialSounds
{
    private AudioClip clip;
    private float volume = 1f;
    internal AudioSource source;
    internal SoundLoaderManager soundLoader;

    public SpecialSounds(AudioClip clip, AudioSource source = null)
    {
        this.clip = clip;
        this.source = source;
    }

    /// <summary>
    /// Puts the clip on source and starts it, so the sound plays as soon as it is added.
    /// </summary>
    internal void Attach(AudioSource source, SoundLoaderManager soundLoader, bool loop)
    {
        this.source = source;
        this.soundLoader = soundLoader;
        source.clip = clip;
        source.loop = loop;
        SetVolume(volume);
        source.Play();
    }

    public void PlaySound()
    {
        source.Play();
    }

    public void StopSound()
    {
        source.Stop();
    }

    public void SetVolume(float volume)
    {
        this.volume = volume;
        source.volume = volume * soundLoader.SoundVolume;
    }

    /// <summary>
    /// The last value given to SetVolume, before the settings volume is applied.
    /// </summary>
    public float GetVolume()
    {
        return volume;
    }

    public bool IsPlaying()
    {
        return source.isPlaying;
    }

    public void SetPitch(float pitch)
    {
        source.pitch = pitch;
    }
}
