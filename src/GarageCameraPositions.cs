/*
 * Serializable set of transforms marking the garage camera's home, menu, rims and free-view
 * positions.
 */
using UnityEngine;

[System.Serializable]
public class GarageCameraPositions
{
	public Transform homePosition;
	public Transform menuPosition;
	public Transform rimsPosition;
	public Transform freeCameraPosition;
}
