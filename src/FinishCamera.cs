/*
 * Turns the finish camera to face the car set in InitializeCamera, easing toward it with Slerp at
 * deltaTime * 8 on each Follow call.
 */
using UnityEngine;

public class FinishCamera : GenericCameraScript {

    private float lookAtSpeed = 8f;

    public override void InitializeCamera(CarSettings settings, QualityLevel qualityLevel)
    {
        base.InitializeCamera(settings, qualityLevel);

        SetTarget(settings.gameObject.transform);
    }

    public override void Follow(float velocity, float acceleration, float distance)
    {
        base.Follow(velocity, acceleration, distance);

        Vector3 dir = target.position - transform.position;
        Quaternion finalRot = Quaternion.LookRotation(dir);

        Quaternion rot = Quaternion.Slerp(transform.rotation, finalRot, Time.deltaTime * lookAtSpeed);
        Vector3 euler = rot.eulerAngles;
        // eulerAngles gives y from 0 to 360, so a yaw of 330 is clamped to 300.
        if (euler.y > 300)
            euler = new Vector3(euler.x, 300, euler.z);
        transform.rotation = Quaternion.Euler(euler);
    }
}
