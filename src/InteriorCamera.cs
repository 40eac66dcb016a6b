/*
 * Drives the interior camera. Speed sets a shake value on the parent holder's animator,
 * acceleration feeds the camera's own animator, nitro widens the field of view and a coroutine
 * eases it back, and tweens turn the holder toward the opponent. InitializeCamera must run first,
 * because it records the holder's rotation, the normal field of view and the parent animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteriorCamera : GenericCameraScript {

    Vector3 initialCameraInteriorHolderRotation;

    Animator parentAnimator;

    private float normalFieldOfView;

    private bool nitroEffect;
    private float fieldOfViewSpeed = 3f;
    private float nitroFieldOfView = 75f;

    private float minSpeedToShakeCamera = 20;
    private float maxSpeedToShakeCamera = 120;

    public override void InitializeCamera(CarSettings settings, QualityLevel qualityLevel)
    {
        base.InitializeCamera(settings, qualityLevel);

        initialCameraInteriorHolderRotation = myCamera.transform.parent.localEulerAngles;
        normalFieldOfView = myCamera.fieldOfView;
        parentAnimator =myCamera.transform.parent.gameObject.GetComponent<Animator>();
    }

    public override void Follow(float velocity, float acceleration, float distance)
    {
        base.Follow(velocity, acceleration, distance);

        ShakeInteriorCamera(velocity);

        if (animator.gameObject.activeInHierarchy)
        {
            // The acceleration argument is divided by the frame time before it reaches the
            // animator.
            animator.SetFloat("acceleration", acceleration / Time.deltaTime);
        }
    }

    private void ShakeInteriorCamera(float velocityKMH)
    {
        float value = 0;

        // Maps speed linearly from 20 to 120 onto 0 to 1, with no upper clamp: 70 gives 0.5, 170
        // gives 1.5, and 20 or less gives 0.
        if(velocityKMH > minSpeedToShakeCamera)
        {
            value = (velocityKMH - minSpeedToShakeCamera) / (maxSpeedToShakeCamera-minSpeedToShakeCamera);
        }
        else
        {
            value = 0;
        }

        if (parentAnimator.gameObject.activeInHierarchy)
        {
            parentAnimator.SetFloat("shake", value);
        }

    }

    private void Update()
    {
        // While nitro is on, eases the view toward 75 degrees each frame; after StopNitroEffect,
        // the coroutine takes over.
        if (nitroEffect)
            myCamera.fieldOfView = Mathf.Lerp(myCamera.fieldOfView, nitroFieldOfView, Time.deltaTime * fieldOfViewSpeed);
    }

    #region StaticCameraCalls

    public override void BeginDramaticStart()
    {
        base.BeginDramaticStart();
        parentAnimator.SetBool("shakeAtStart", true);
    }

    public override void EndDramaticStart()
    {
        base.EndDramaticStart();
        parentAnimator.SetBool("shakeAtStart", false);
    }

    public override void WatchAtTheOpponent()
    {
        base.WatchAtTheOpponent();

        TweenManager tweenManager = new TweenManager();
        // Turns the holder to y -30 over 1.5 s and names LookBack as the follow-up, which tweens
        // it back to the rotation stored in InitializeCamera.
        tweenManager.MakeTween(MoveTween.RotateTo, myCamera.transform.parent.gameObject, 0, -30f, 0f, 1.5f, iTween.EaseType.easeInOutExpo, true, "LookBack", gameObject, 0, string.Empty);
    }

    void LookBack()
    {
        TweenManager tweenManager = new TweenManager();
        tweenManager.MakeTween(MoveTween.RotateTo, myCamera.transform.parent.gameObject, initialCameraInteriorHolderRotation.x, initialCameraInteriorHolderRotation.y, initialCameraInteriorHolderRotation.z, 1.5f, iTween.EaseType.easeInOutExpo, true, "AllowToLookAtTheOpponent", gameObject, 0, string.Empty);
    }

    public override void WatchAtTheOpponentIfIsClose()
    {
        TweenManager tweenManager = new TweenManager();
        // Makes the same turn as WatchAtTheOpponent, but passes an empty string where that method
        // names LookBack.
        tweenManager.MakeTween(MoveTween.RotateTo, myCamera.transform.parent.gameObject, 0, -30f, 0f, 1.5f, iTween.EaseType.easeInOutExpo, true, string.Empty, gameObject, 0, string.Empty);
    }
    private void AllowToLookAtTheOpponent()
    {

    }

    #region NITRO EFFECT
    public override void StartNitroEffect()
    {
        base.StartNitroEffect();
        // An easing back from the last nitro would pull against the widening.
        StopAllCoroutines();
        nitroEffect = true;
    }

    public override void StopNitroEffect()
    {
        base.StopNitroEffect();
        nitroEffect = false;
        StartCoroutine(PutFieldOfViewBack());
    }

    IEnumerator PutFieldOfViewBack()
    {
        // The loop runs only while the view is wider than normal by more than 0.05. If the view is
        // already at or below normal, the loop is skipped and the final line snaps it to normal.
        while (myCamera.fieldOfView - normalFieldOfView > .05f)
        {
            myCamera.fieldOfView = Mathf.Lerp(myCamera.fieldOfView, normalFieldOfView, Time.deltaTime * fieldOfViewSpeed);
            yield return null;
        }

        myCamera.fieldOfView = normalFieldOfView;
    }
    #endregion

    #endregion



}
