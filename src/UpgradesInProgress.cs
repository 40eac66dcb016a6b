/*
 * Serializable record that pairs a car name and upgrade type with the TimeManager created for that
 * upgrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UpgradesInProgress
{
    public string carName;
    public UpgradeType upgradeType;
    public TimeManager timeManager;

    public UpgradesInProgress(string _carName, UpgradeType _upgradeType, TimeManager _timeManager)
    {
        carName = _carName;
        upgradeType = _upgradeType;
        timeManager = _timeManager;
    }
}
