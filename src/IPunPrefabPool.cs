/*
 * Pool contract that creates a GameObject from a prefab id at a given position and rotation, and
 * destroys it later.
 */
using UnityEngine;

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

	void Destroy(GameObject gameObject);
}
