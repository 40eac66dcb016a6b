using UnityEngine;

/// <summary>
/// The icon shown for a prize type.
/// </summary>
[System.Serializable]
public struct PrizeIcons
{
	public PrizeType prizeType;
	public Sprite sprite;
}
