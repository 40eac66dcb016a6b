/*
 * Sets up and drives an AI opponent car. At setup it adds one upgrade entry per type, spreads the
 * configured bot upgrade count across them, forces nitro to level 3 in mirror challenges and hides
 * the interior. While driving it shifts up at the optimum-shift RPM and fires nitro once when it
 * reaches third gear.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bot : GenericCar {
	bool useNitro = false;
	int oldGear;

	public override void InitializeCar(CarSettings settings, List<UpgradeMechanic> carUpgrade, FineTuning fineTuning, UpgradeVisual upgradeVisual)
	{
		// Assumes carUpgrade arrives empty, so entry i holds upgrade type i, which the later
		// (int)UpgradeType indexing relies on.
		for(int i = 0; i < GameManager.Instance.GameStatus.NumberOfUpgradesTypes; i++)
		    {
			carUpgrade.Add(new UpgradeMechanic((UpgradeType)i, 0));
			}
		RandomUpgrades(carUpgrade, GameManager.Instance.GameStatus.botUpgrades);
		if(GameManager.Instance.GameStatus.lastRaceType == RaceTypes.MirrorChallenge) {
			for(int i = 0; i < GameManager.Instance.GameStatus.NumberOfUpgradesTypes; i++) {
				if(i == (int)UpgradeType.Nitro) {
					carUpgrade[i].UpgradeNumber = 3;
				}
			}
		}
		base.InitializeCar(settings, carUpgrade, fineTuning, upgradeVisual);
		settings.interior.SetActive(false);
		NitroParticle(false);
		DustParticle(false);
	}

	/// <summary>
	/// Spreads levels round-robin with no randomness: 5 upgrades over 3 types gives levels 2, 2, 1.
	/// A negative count lowers levels in the same order, and 0 changes nothing.
	/// </summary>
	List<UpgradeMechanic> RandomUpgrades(List<UpgradeMechanic> upgrade, int nrOfUpgrades) {
		int typeIndex = 0;
		if(nrOfUpgrades > 0) {
			for(; nrOfUpgrades > 0; nrOfUpgrades --){
				upgrade[typeIndex].upgradeNumber ++;
				typeIndex ++;
				if(typeIndex >= GameManager.Instance.GameStatus.NumberOfUpgradesTypes) {
					typeIndex = 0;
				}
			}
		}
		else {
			for(; nrOfUpgrades < 0; nrOfUpgrades ++){
				upgrade[typeIndex].upgradeNumber --;
				typeIndex ++;
				if(typeIndex >= GameManager.Instance.GameStatus.NumberOfUpgradesTypes) {
					typeIndex = 0;
				}
			}
		}
		return upgrade;
	}


	public override void Update ()
	{
		base.Update ();
		if(driving) {
			// oldGear holds the previous frame's gear (0 at first), so the threshold read is the
			// entry after the current gear.
			if(carEngine.EngineRPM > (carEngine.OptimumGearShift[oldGear + 1])) {
				carEngine.ShiftGear(1);
			}
			if(oldGear != carEngine.GearNumber) {
				oldGear = carEngine.GearNumber;
			}
			// useNitro is never reset, so nitro fires only once per bot.
			if(carEngine.GearNumber == 3 && useNitro == false) {
				useNitro = true;
				UseNitro();
			}
		}
		else {
			// Presets the throttle before the start, for example 3000 / 7000 ≈ 0.43.
			accelerationPercent = carEngine.OptimumGearShift[0] / carEngine.MaxRPM;
		}
	}
}
