/*
 * Places the exterior chase camera at a local pose blended between the car's front, middle and
 * back anchor transforms, using a signed distance. InitializeCamera must run first, because it
 * reads the anchors and precomputes the per-unit steps. Follow moves the parent rig along z with
 * the target and eases the camera toward the pose each frame, while SetDistanceAndVelocity applies
 * the pose at once. Follow does nothing while the intro animation flag is set, and
 * SkipIntroAnimation clears that flag.
 */
using UnityEngine;

public class ExteriorCamera : GenericCameraScript{

    public struct CamStructure
    {
        public Vector3 position;
        public Vector3 rotation;
    }

    private Vector3 middle;
    private Vector3 front;
    private Vector3 back;

    private Vector3 middleRot;
    private Vector3 frontRot;
    private Vector3 backRot;

    private Vector3 nextPosCamera;
    private Vector3 nextRotCamera;

    private bool introAnimationIsActive;

    private Vector3 maxPosition, minPosition,minPositionStep, maxPositionStep;
    private Vector3 maxRotation, minRotation, minRotationStep, maxRotationStep;

    /// <summary>
    /// This is the distance magnitude at which the pose reaches the front or back anchor; the step
    /// fields are the anchor offsets divided by it.
    /// </summary>
    float maxDistanceToChangeRotation = 10f;
    float maxDistanceToChangePosition = 10f;

    public override void InitializeCamera(CarSettings settings, QualityLevel qualityLevel)
    {
        base.InitializeCamera(settings, qualityLevel);

        front = settings.cameraPosition.front.localPosition;
        middle = settings.cameraPosition.middle.localPosition;
        back = settings.cameraPosition.back.localPosition;

        // The smoothed local position starts at the middle anchor plus the car's world x, and
        // Follow's lerps move it from there.
        nextPosCamera = middle + new Vector3(settings.transform.position.x, 0, 0);

        maxPosition = front - middle;
        minPosition = back - middle;
        minPositionStep = minPosition / maxDistanceToChangePosition;
        maxPositionStep = maxPosition / maxDistanceToChangePosition;

        frontRot = settings.cameraPosition.front.localEulerAngles;
        middleRot = settings.cameraPosition.middle.localEulerAngles;
        backRot = settings.cameraPosition.back.localEulerAngles;
        minRotation = backRot - middleRot;
        // This is stored as middle minus front, the opposite sign of maxPosition, so
        // RotateCameraWithDistance uses it unnegated when the distance is negative.
        maxRotation = middleRot - frontRot;
        minRotationStep = minRotation / maxDistanceToChangeRotation;
        maxRotationStep = maxRotation / maxDistanceToChangeRotation;
        nextRotCamera = middleRot;

        SetTarget(settings.gameObject.transform);
    }

    public void BeginTutorial()
    {
        LevelManager.Instance.AccelerationButtonPressed(new Vector2());
    }

    public override void IntroAnimation()
    {
        base.IntroAnimation();
        introAnimationIsActive=true;
        animator.SetTrigger("Start");
    }

    public override void SkipIntroAnimation()
    {
        introAnimationIsActive = false;
        animator.enabled=false;
    }

    public override void Follow(float velocity, float acceleration, float distance)
    {
        if(!introAnimationIsActive)
        {
            base.Follow(velocity, acceleration, distance);

            if (target != null)
            {
                // The rig stops tracking once its z reaches the race distance, so past that point
                // neither the rig nor the camera pose is updated.
                if (transform.parent.position.z < LevelManager.Instance.GetRaceDistance())
                {
                    // Only z follows the target; x and y keep the rig's own values, including any
                    // nitro jitter.
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, target.transform.position.z);
                    LerpRotateCameraWithDistance(RotateCameraWithDistance(distance));
                }
            }
        }
    }

    /// <summary>
    /// Maps distance linearly onto the anchors: 0 gives the middle pose, 5 gives middle plus half
    /// of (back - middle), and at ±10 or beyond the front or back anchor is used directly.
    /// </summary>
    private CamStructure RotateCameraWithDistance(float distance)
    {
        CamStructure pose;

        Vector3 posStep;
        Vector3 rotStep;

        if (distance <= 0)
        {
            // Negated because distance is negative here, which turns (front - middle) back toward
            // front.
            posStep = new Vector3(-maxPositionStep.x, -maxPositionStep.y, -maxPositionStep.z);
            rotStep = maxRotationStep;
        }
        else
        {
            posStep = minPositionStep;
            rotStep = minRotationStep;
        }


        Vector3 tempPos = middle + posStep * distance;
        Vector3 tempRot = middleRot + rotStep * distance;

        // These clamps replace the linear result at the ends, so the pose cannot overshoot the
        // front or back anchor.
        if (distance <= -maxDistanceToChangePosition)
        {
            tempPos = front;
        }
        if (distance >= maxDistanceToChangePosition)
        {
            tempPos = back;

        }

        if (distance <= -maxDistanceToChangeRotation)
        {
            tempRot = frontRot;

        }
        if (distance >= maxDistanceToChangeRotation)
        {
            tempRot = backRot;

        }

        pose.position = new Vector3(tempPos.x, tempPos.y, tempPos.z);
        pose.rotation = new Vector3(tempRot.x, tempRot.y, tempRot.z);
        return pose;
    }

    private void LerpRotateCameraWithDistance(CamStructure value)
    {
        // A lerp factor of deltaTime * 2 closes about 3% of the remaining gap per frame at 60 fps.
        // Rotation uses a factor of 3 and LerpAngle, so it turns the short way across 360 degrees.
        nextPosCamera.x = Mathf.Lerp(nextPosCamera.x, value.position.x, Time.deltaTime * 2);
        nextPosCamera.y = Mathf.Lerp(nextPosCamera.y, value.position.y, Time.deltaTime * 2);
        nextPosCamera.z = Mathf.Lerp(nextPosCamera.z, value.position.z, Time.deltaTime * 2);

        nextRotCamera.x = Mathf.LerpAngle(nextRotCamera.x, value.rotation.x, Time.deltaTime * 3f);
        nextRotCamera.y = Mathf.LerpAngle(nextRotCamera.y, value.rotation.y, Time.deltaTime * 3f);
        nextRotCamera.z = Mathf.LerpAngle(nextRotCamera.z, value.rotation.z, Time.deltaTime * 3f);

        myCamera.transform.localPosition = new Vector3(nextPosCamera.x, nextPosCamera.y, nextPosCamera.z);
        myCamera.transform.localEulerAngles = new Vector3(nextRotCamera.x, nextRotCamera.y, nextRotCamera.z);
    }

    #region StaticCameraCalls

    public override void StartNitroEffect()
    {
        base.StartNitroEffect();
        // Shifts the rig by up to 0.01 in x and y on each call; Follow rewrites only z, so the
        // shift stays.
        float offsetX = Random.Range(-0.01f, 0.01f);
        float offsetY = Random.Range(-0.01f, 0.01f);

        transform.parent.position += new Vector3(offsetX, offsetY);
    }

    public override void SetDistanceAndVelocity(float distance, float velocity)
    {
        base.SetDistanceAndVelocity(distance, velocity);
        CamStructure pose = RotateCameraWithDistance(distance);

        // Needs the target set in InitializeCamera. It snaps the rig and the pose with no
        // smoothing and leaves nextPosCamera and nextRotCamera unchanged, so the next Follow eases
        // from their old values.
        transform.parent.position = target.position;
        myCamera.transform.localPosition = new Vector3(pose.position.x, pose.position.y, pose.position.z);
        myCamera.transform.localEulerAngles = new Vector3(pose.rotation.x, pose.rotation.y, pose.rotation.z);
    }
    #endregion
}
