/*
 * Turns the object every frame to face the active camera, rotating about the vertical axis only.
 */
using UnityEngine;

public class RotationTree : MonoBehaviour {

	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // With no active camera there is nothing to face, so the rotation is left unchanged.
        if (!LevelManager.Instance.cameraManager.GetActiveCamera()) {
            return;
        }

        Quaternion newRot = Quaternion.LookRotation(LevelManager.Instance.cameraManager.GetActiveCamera().position - transform.position);
        Vector3 euler = newRot.eulerAngles;
        // Zeroing pitch and roll keeps the object upright however high or low the camera sits.
        euler.x = 0;
        euler.z = 0;

        newRot.eulerAngles = euler;
        transform.rotation = newRot;
    }
}
