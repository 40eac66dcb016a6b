/*
 * Base class for the race cameras. InitializeCamera caches the Camera and Animator on the same
 * object and sets the culling mask; after that, subclasses use myCamera, animator and target. The
 * other virtual hooks do nothing here, so subclasses override only the ones they need.
 */
using UnityEngine;

public abstract class GenericCameraScript : MonoBehaviour {

	protected Camera myCamera;
    protected Animator animator;
    protected Transform target;

    public virtual void InitializeCamera(CarSettings settings, QualityLevel qualityLevel)
    {
        myCamera = GetComponent<Camera>();
        animator = GetComponent<Animator>();

        SetCameraLayers(qualityLevel);
    }

    /// <summary>
    /// The quality tiers add up and depend on the QualityLevel ordering. Low draws four layers,
    /// Medium adds the two Medium layers, and anything above Medium also adds the two High layers.
    /// </summary>
    public virtual void SetCameraLayers(QualityLevel qualityLevel)
    {
        // The mask starts empty, so any layer not added below is not drawn.
        int cullingMask = 0;

        cullingMask |= 1 << LayerMask.NameToLayer("Car");
        cullingMask |= 1 << LayerMask.NameToLayer("Low_Lit");
        cullingMask |= 1 << LayerMask.NameToLayer("Low_Baked");
        cullingMask |= 1 << LayerMask.NameToLayer("CarInterior");

        if (qualityLevel > QualityLevel.Low)
        {
            cullingMask |= 1 << LayerMask.NameToLayer("Medium_Baked");
            cullingMask |= 1 << LayerMask.NameToLayer("Medium_Lit");
        }

        if(qualityLevel > QualityLevel.Medium)
        {
            cullingMask |= 1 << LayerMask.NameToLayer("High_Baked");
            cullingMask |= 1 << LayerMask.NameToLayer("High_Lit");
        }


        myCamera.cullingMask = cullingMask;
    }

    public virtual void SetTarget(Transform target)
    {
        this.target = target;
    }

    public virtual void EnableCamera(bool state)
    {
        myCamera.enabled = state;
    }

	public virtual void IntroAnimation(){}
    public virtual void SkipIntroAnimation(){}
	public virtual void BeginDramaticStart(){}
	public virtual void EndDramaticStart(){}
    public virtual void Follow(float velocity, float acceleration, float distance){}
    public virtual void StartNitroEffect(){}
    public virtual void StopNitroEffect(){}

	public virtual void WatchAtTheOpponent(){}
	public virtual void WatchAtTheOpponentIfIsClose(){}

    public virtual void SetDistanceAndVelocity(float distance, float velocity){}
}
