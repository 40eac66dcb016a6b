using UnityEngine;

/// <summary>
/// A crate's name and its closed and open pictures.
/// </summary>
[System.Serializable]
public class BoxTextures
{
	public BoxType boxType;
	public TextIds boxName;
	public Sprite closeSprite;
	public Sprite openSprite;
}
