/*
 * Serializable record of one mechanical upgrade: its type, status and level. The properties wrap
 * the same public fields, and new instances start Available at the given level, 0 by default.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeMechanic
{
	public UpgradeType upgradeType;
	public UpgradeStatus upgradeStatus;

	public UpgradeStatus UpgradeStatus {
		get {
			return upgradeStatus;
		}
		set {
			upgradeStatus = value;
		}
	}

	public int upgradeNumber;

	public int UpgradeNumber {
		get {
			return upgradeNumber;
		}
		set {
			upgradeNumber = value;
		}
	}

	public UpgradeMechanic(UpgradeType _upgradeType, int upgradeNumber = 0)
	{
		upgradeType		= _upgradeType;
		upgradeStatus = global::UpgradeStatus.Available;
		this.upgradeNumber = upgradeNumber;
	}
}
