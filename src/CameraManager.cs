/*
 * Keeps a fixed three-slot array of camera scripts indexed by LevelCameras and forwards race
 * events to whichever one is active. InitializeCameraManager must run first, since every other
 * method reads the array or the active camera; the finish camera is optional and its slot stays
 * null when absent. Nitro is latched in a flag so UpdateCamera reapplies the effect on every
 * follow step until StopNitroEffect clears it.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	GenericCameraScript activeCamera;
	GenericCameraScript[] allCameras;

	bool useNitro =false;

	public void InitializeCameraManager(CarSettings settings, GameObject interiorCamera, GameObject exteriorCamera, GameObject finishCamera,LevelCameras defaultCamera, QualityLevel qualityLevel)
    {
        // Each LevelCameras value used below is cast to an index here, so it must fall in 0 to 2.
        allCameras = new GenericCameraScript[3];
        allCameras[(int)LevelCameras.Interior] = interiorCamera.GetComponent<GenericCameraScript>();
        allCameras[(int)LevelCameras.Exterior] = exteriorCamera.GetComponent<GenericCameraScript>();
        if (finishCamera)
        {
            allCameras[(int)LevelCameras.Finish] = finishCamera.GetComponent<GenericCameraScript>();
        }

        // If defaultCamera is Finish and no finish camera was given, activeCamera is null and
        // later calls on it will throw.
        activeCamera = allCameras[(int)defaultCamera];
		for (int i = 0; i < allCameras.Length; i++) {
			if(allCameras[i] != null)
			{
				allCameras[i].InitializeCamera(settings, qualityLevel);
				// The finish camera is initialized but disabled at once, so only SwitchCamera can
				// show it.
				if (i == (int)LevelCameras.Finish)
					allCameras[i].EnableCamera(false);
			}
        }
		
	}

    public void SkipIntroAnimation()
    {
        for (int i = 0; i < allCameras.Length; i++)
        {
            if (allCameras[i] != null)
                allCameras[i].SkipIntroAnimation();
        }
    }
	public void DramaticStart(){		
		activeCamera.BeginDramaticStart();		
	}

	public void EndDramaticStart(){
		activeCamera.EndDramaticStart();
	}

	public void UpdateCamera(float velocity, float acceleration, float distance){
		activeCamera.Follow (velocity, acceleration, distance);
		if(useNitro) activeCamera.StartNitroEffect();
	}

	public void WatchAtOponent(){
		activeCamera.WatchAtTheOpponent();
	}
	public void WatchAtTheOpponentIfIsClose()
    {
        activeCamera.WatchAtTheOpponentIfIsClose();
    }
	public void StartNitroEffect(){
		useNitro = true;
	}

	public void StopNitroEffect(){
		useNitro = false;
		activeCamera.StopNitroEffect();
	}

	/// <summary>
	/// Disables every camera, then enables only the chosen one; switching to an absent finish
	/// camera throws.
	/// </summary>
	public void SwitchCamera(LevelCameras newCamera){
		for (int i = 0; i < allCameras.Length; i++) {
			if(allCameras[i]!=null) allCameras[i].EnableCamera(false);
		}
		allCameras[(int)newCamera].EnableCamera(true);
		activeCamera = allCameras[(int)newCamera];

	}

	public void ActivateCameraGlow(bool val){

		for (int i = 0; i < allCameras.Length; i++) {
			if(allCameras[i] != null){

				MKGlowSystem.MKGlow glow = allCameras[i].GetComponent<MKGlowSystem.MKGlow>();
				if(glow!= null)
						glow.enabled = val;
			}
		}
	}


	public void SetDistanceAndVelocity(float distance, float velocity){
		activeCamera.SetDistanceAndVelocity(distance, velocity);
	}

	public void ChangeTarget(Transform target){
		activeCamera.SetTarget(target);
	}

	public Transform GetActiveCamera(){
		return activeCamera.transform;
	}

	public GenericCameraScript GetActiveCameraScript()
	{
		return activeCamera;
	}
	public void DisableEnableActiveCamera(bool val = false){
		activeCamera.gameObject.SetActive (val);
	}
}
