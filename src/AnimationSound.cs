/*
 * Forwards a sound name to the game's shared sound loader as an effect.
 */
using UnityEngine;

public class AnimationSound : MonoBehaviour
{
    public void PlaySound(SoundNames sound)
    {
        GameManager.Instance.SoundLoader.AddFxSound(sound);
    }
}
