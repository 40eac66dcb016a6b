/*
 * Serializable pair that links one PropetyToCount entry to an integer value, both set by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class AchievementProperty
{
    public PropetyToCount propetyToCount;
    public int value;

    public AchievementProperty(PropetyToCount _propetyToCount, int _value)
    {
        propetyToCount = _propetyToCount;
        value = _value;
    }
}
