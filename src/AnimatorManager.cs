/*
 * Raises a static event whenever an animator state carrying this behaviour exits, handing
 * subscribers that state's info.
 */
using UnityEngine;

public class AnimatorManager : StateMachineBehaviour {

	public delegate void DoneAnimation(AnimatorStateInfo stateinfo);
	/// <summary>
	/// Static: every instance and state raises this one subscriber list.
	/// </summary>
	public static event DoneAnimation onDoneAnimation;
	
	public static void TriggerDoneAnimationEvent(AnimatorStateInfo stateinfo){
		//check the event has subscribers
		if(onDoneAnimation != null)
			onDoneAnimation(stateinfo);
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		base.OnStateExit(animator, stateInfo, layerIndex);
		TriggerDoneAnimationEvent(stateInfo);
	}
}
