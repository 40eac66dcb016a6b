/*
 * Resolves a SoundNames value to its sound name string by using the enum's integer as an index
 * into testSound.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllSounds : MonoBehaviour
{
    public bool showSettings;
    [HideInInspector]
    public List<string> testSound;

    public string GetSoundName(SoundNames soundName)
    {
        return testSound[(int)soundName];
    }
}
