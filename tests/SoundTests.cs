using System.Linq;
using UnityEngine;
using Xunit;

// The volume part of job 18: the settings slider sets the volume of the next effect and of the
// running music, and the value is saved.
public class SoundTests : GameTest
{
    [Fact]
    public void TheVolumeSliderAppliesToMusicAndEffectsAndIsSaved()
    {
        StartInGarage();
        AudioSource[] sources = GameManager.Instance.GetComponents<AudioSource>();
        AudioSource music = sources.Single(s => s.loop);
        AudioSource effects = sources.Single(s => !s.loop);
        Assert.True(music.isPlaying);
        Assert.Equal(SoundNames.Music_Garage.ToString(), music.clip.name.Split('/').Last());

        Type("tap SettingsButton", "wait 1", "slide VolumeSlider 0.25");
        Assert.Equal(0.25f, music.volume, 3);
        Type("tap CloseButton", "wait 1");
        Assert.Equal(SoundNames.ButtonGenericTap.ToString(), effects.clip.name.Split('/').Last());
        Assert.Equal(0.25f, effects.volume, 3);

        StartGame();
        Assert.Equal(0.25f, GameManager.Instance.SettingsManager.SoundVolume, 3);
    }
}
