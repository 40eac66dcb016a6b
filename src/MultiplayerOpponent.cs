/*
 * Runs the normal GenericCar setup, then hides the interior object and switches off this car's
 * nitro and dust particles.
 */
using System.Collections.Generic;
using UnityEngine;
public class MultiplayerOpponent : GenericCar {
    public override void InitializeCar(CarSettings settings, List<UpgradeMechanic> carUpgrade, FineTuning fineTuning, UpgradeVisual upgradeVisual) {
        base.InitializeCar(settings, carUpgrade, fineTuning, upgradeVisual);
        settings.interior.SetActive(false);
        NitroParticle(false);
        DustParticle(false);
    }
}
