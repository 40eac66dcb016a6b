/*
 * Moves the driver avatar's hands with Unity IK. On each IK pass the serialized hand targets are
 * eased toward grip points on the wheel, or toward the manual shift point while a shift is
 * running. SetupPoints must supply those grip points before any hand IK happens. Setting shift to
 * true makes Update start a timed shift, and Invoke("TargetWheel") ends it. DriverAnimation turns
 * IK off and swaps the layer weights until SetLayerBack restores them.
 */
using UnityEngine;
using System;

public class IKDriver : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares it; it is raised only through TriggerIKOvverideEvent.
	/// </summary>
	public static event IKOvveride onIKOvveride;

	/// <summary>
	/// Grip points copied in SetupPoints. They stay null until then, and OnAnimatorIK drives no
	/// hands while rightHandOnWheel is null.
	/// </summary>
	Transform rightHandOnWheel, leftHandOnWheel;
	[SerializeField]
	Transform targetRightHandIK, targetLeftHandIK;
	Transform handShiftManual;

	Animator animator;

	bool shifting;

	/// <summary>
	/// One-shot request polled in Update; PlayerCar sets it after the engine accepts a gear change.
	/// </summary>
	public bool shift;

	Transform leftHandObj;

	public DriverAnimationsClass[] driverAnims;

	public bool ikActive = true;

	public enum TargetSide {
		Left,
		Right,
		None
	};

	/// <summary>
	/// With Right, the right hand travels to the shifter, and the left target is left where it is
	/// while shifting.
	/// </summary>
	TargetSide shiftHand = TargetSide.Right;

	/// <summary>
	/// Interpolation rate per second, scaled by Time.deltaTime. At 60 fps t = 30 × 0.0167 ≈ 0.5, so
	/// each frame covers half the remaining gap. Both interpolations clamp t to 1, so frames longer
	/// than 1/30 s snap to the goal.
	/// </summary>
	float shiftAnimSpeed = 30f;

	/// <summary>
	/// Seconds the hand stays on the shifter. PlayerCar overwrites it in SetInteriorCamera with a
	/// floor of 0.15.
	/// </summary>
	public float timeForShift = 0.35f;

	/// <summary>
	/// The null check lets the event be raised with no subscribers without throwing.
	/// </summary>
	public static void TriggerIKOvverideEvent() {
		if (onIKOvveride != null) {
			onIKOvveride ();
		}
	}

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();

	}

	public void SetupPoints(WheelPositionsForDriver pos){
		rightHandOnWheel = pos.rightHandOnWheel;
		leftHandOnWheel = pos.leftHandOnWheel;
		handShiftManual = pos.manualShiftHand;
	}
	
	// Update is called once per frame
	void Update () {
		// Cleared before acting, so one request produces exactly one shift.
		if (shift) {
			shift = false;
			TargetShifter ();
			
		}
	}

	public void TargetWheel(){
		shifting = false;
	}

	public void TargetShifter(){
		shifting = true;
		// Cancelling first restarts the timer, so rapid shifts keep the hand on the shifter for a
		// full timeForShift after the last one.
		CancelInvoke ("TargetWheel");
		Invoke ("TargetWheel", timeForShift);
	}

	#region Player Animations
	public void DriverAnimation(DriverAnimations anim){
		// IK off, layer 0 on and layer 1 off; SetLayerBack reverses all three settings.
		ikActive = false;
		animator.SetLayerWeight (0, 1);
		animator.SetLayerWeight (1, 0);
		// The integer Random.Range excludes its maximum, so a count of n picks 0..n-1. With no
		// matching entry the count is 0, Range(0,0) returns 0, and the stretching sound plays.
		int variant = UnityEngine.Random.Range (0, GetNumberOfAnimations (anim));
		if (variant <= 1) {
			Singleton<GameManager>.Instance.SoundLoader.AddFxSound (SoundNames.PilotStretching);
		}
		else {
			Singleton<GameManager>.Instance.SoundLoader.AddFxSound (SoundNames.PilotTapWheel);
		}
		// The Animator needs a float parameter "value" and a trigger named exactly after the enum
		// member.
		animator.SetFloat ("value", variant);
		animator.SetTrigger (anim.ToString());
	}
	#endregion

	/// <summary>
	/// Returns the count of the first entry whose type matches, or 0 when none does.
	/// </summary>
	int GetNumberOfAnimations(DriverAnimations anim){
		for (int i = 0; i < driverAnims.Length; i++) {
			if (driverAnims [i].type == anim) {
				return driverAnims[i].number;
			}
		}

		return 0;
	}

	public void SetLayerBack(){
		ikActive = true;
		animator.SetLayerWeight (0, 0);
		animator.SetLayerWeight (1, 1);

	}

	void OnAnimatorIK(){
		if (animator) {
			if (ikActive) {
				// The IK goals are set from the targets before the targets are eased, so this pass
				// uses the previous pass's positions; the easing below takes effect next pass.
				if (rightHandOnWheel != null) {
					animator.SetIKPositionWeight (AvatarIKGoal.LeftHand, 1);
					animator.SetIKRotationWeight (AvatarIKGoal.LeftHand, 1);	
					animator.SetIKPosition (AvatarIKGoal.LeftHand, targetLeftHandIK.position);
					animator.SetIKRotation (AvatarIKGoal.LeftHand, targetLeftHandIK.rotation);
					animator.SetIKPositionWeight (AvatarIKGoal.RightHand, 1);
					animator.SetIKRotationWeight (AvatarIKGoal.RightHand, 1);	
					animator.SetIKPosition (AvatarIKGoal.RightHand, targetRightHandIK.position);
					animator.SetIKRotation (AvatarIKGoal.RightHand, targetRightHandIK.rotation);

					if (shiftHand == TargetSide.Right) {
						if (shifting) {
							targetRightHandIK.position = Vector3.Slerp (targetRightHandIK.position, handShiftManual.position, shiftAnimSpeed * Time.deltaTime);
							targetRightHandIK.rotation = Quaternion.Lerp (targetRightHandIK.rotation, handShiftManual.rotation, shiftAnimSpeed * Time.deltaTime);
						} else {
							targetRightHandIK.position = Vector3.Slerp (targetRightHandIK.position, rightHandOnWheel.position, shiftAnimSpeed * Time.deltaTime);
							targetRightHandIK.rotation = Quaternion.Lerp (targetRightHandIK.rotation, rightHandOnWheel.rotation, shiftAnimSpeed * Time.deltaTime);

							targetLeftHandIK.position = Vector3.Slerp (targetLeftHandIK.position, leftHandOnWheel.position, shiftAnimSpeed * Time.deltaTime);
							targetLeftHandIK.rotation = Quaternion.Lerp (targetLeftHandIK.rotation, leftHandOnWheel.rotation, shiftAnimSpeed * Time.deltaTime);

						}

					} else if (shiftHand == TargetSide.Left) {
						if (shifting) {
							targetLeftHandIK.position = Vector3.Slerp (targetLeftHandIK.position, handShiftManual.position, shiftAnimSpeed * Time.deltaTime);
							targetLeftHandIK.rotation = Quaternion.Lerp (targetLeftHandIK.rotation, handShiftManual.rotation, shiftAnimSpeed * Time.deltaTime);

						} else {
							targetLeftHandIK.position = Vector3.Slerp (targetLeftHandIK.position, leftHandOnWheel.position, shiftAnimSpeed * Time.deltaTime);
							targetLeftHandIK.rotation = Quaternion.Lerp (targetLeftHandIK.rotation, leftHandOnWheel.rotation, shiftAnimSpeed * Time.deltaTime);

							targetRightHandIK.position = Vector3.Slerp (targetRightHandIK.position, rightHandOnWheel.position, shiftAnimSpeed * Time.deltaTime);
							targetRightHandIK.rotation = Quaternion.Lerp (targetRightHandIK.rotation, rightHandOnWheel.rotation, shiftAnimSpeed * Time.deltaTime);

						}
					}
				}
			} else {
				// With IK inactive, every hand weight and the look-at weight are zeroed, so the
				// animation alone drives the pose.
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
				animator.SetLookAtWeight (0);

			}
		}
	}
}
