/*
 * Serializable pair of an upgrade type and its float value.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeValues
{
	public UpgradeType type;
	public float upgradeValue;
	
	public UpgradeValues(UpgradeType _type, float _upgradeValue) {
		type			= _type;
		upgradeValue	= _upgradeValue;
	}
}
