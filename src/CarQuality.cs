/*
 * Gives a car live reflections. Initialize creates a hidden reflection camera under the given
 * parent and renders every cube face once. That first render lazily creates the cube render
 * texture and binds it as _ReflectionMap on the body and window materials. After that,
 * UpdateCubeMap refreshes either one face per frame or all six.
 */
using UnityEngine;

public class CarQuality : MonoBehaviour {
	int cubemapSize = 128;
	bool oneFacePerFrame = true;
	/// <summary>
	/// Mask 63 sets all six face bits. These four masks cycle with the frame count, so each listed
	/// face refreshes every fourth frame, and the faces with bits 4 and 8 are rendered only by a
	/// full pass.
	/// </summary>
	int[] faceMasks = {1,2,16,32};

	Camera cam;
	RenderTexture rtex;
	Material mat;
	Material windowsMat;

	public void Initialize(Material mat, Material windowsMat, Transform cameraParent) {
		this.mat = mat;
		this.windowsMat = windowsMat;
		GameObject camObj = (GameObject)Instantiate(Resources.Load("Cameras/ReflectionCamera"));
		camObj.hideFlags = HideFlags.HideAndDontSave;
		camObj.transform.SetParent(cameraParent, false);
		cam = camObj.GetComponent<Camera>();
		cam.enabled = false;
		UpdateCubemap(63);
	}

    public void UpdateCubeMap()
    {
	    if(oneFacePerFrame)
        {
	        int faceToRender = faceMasks[Time.frameCount%4];
	        UpdateCubemap(faceToRender);
	    }
        else
        {
	        UpdateCubemap(63);
	    }
	}
	
    void UpdateCubemap (int faceMask)
    {
	    if (!rtex) {
			rtex = new RenderTexture(cubemapSize, cubemapSize, 16);
			rtex.isPowerOfTwo = true;
			rtex.dimension = UnityEngine.Rendering.TextureDimension.Cube;
			rtex.hideFlags = HideFlags.HideAndDontSave;
			rtex.format=RenderTextureFormat.Default;
			if (!SystemInfo.SupportsRenderTextureFormat(rtex.format))
				rtex.format = RenderTextureFormat.ARGB32;
			mat.SetTexture ("_ReflectionMap", rtex);
			windowsMat.SetTexture("_ReflectionMap", rtex);
		}
        cam.RenderToCubemap(rtex, faceMask);
    }
	
    void OnDisable()
    {
		// After this, rtex counts as null, so the next UpdateCubemap recreates the texture and
		// rebinds it to both materials.
		DestroyImmediate (rtex, true);
	}
}
