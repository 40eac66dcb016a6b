/*
 * Runs the loading transition between interfaces in two phases, each signalled by a static event.
 * StartInterfaceTransition either plays the outgoing interface's Hide animation or fades in a
 * loading prefab over the popup canvas, and the positive event fires when that finishes. The
 * caller then loads what it needs and calls ContinueInterfaceTransition. That call fades the
 * prefab out, or skips the fade on the animation path, then fires the negative event and destroys
 * the prefab.
 */
using UnityEngine;

public delegate void PositiveTransitionDone();
public delegate void NegativeTransitionDone();

public class LoadingAnimationManager : MonoBehaviour 
{
	public const LoadingDirection defaultDirection = LoadingDirection.TopToBottom;
	private GameObject loadingPrefab;
	private GameObject interfaceToDestroy;
	private Animator interfaceAnimator;
	private LoadingDirection dir;
	/// <summary>
	/// timeForTween is the 0.2-second duration of both the fade tween and the move tween.
	/// </summary>
	private float textureDimensionX, textureDimensionY, timeForTween = 0.2f;
	private Vector3 topPosition = new Vector3(0, 0, 0);
	private bool useAnimation;
	private string graphicForLoad;

    private CanvasGroup popupCanvasGroup;

	public static event PositiveTransitionDone onPositiveTransitionDone;	
	public static void TriggerPositiveTransitionDoneEvent(){
		if(onPositiveTransitionDone != null)
			onPositiveTransitionDone(); 
	}
	
	public static event NegativeTransitionDone onNegativeTransitionDone;	
	public static void TriggerNegativeTransitionDoneEvent(){
		if(onNegativeTransitionDone != null)
			onNegativeTransitionDone(); 
	}
	
	public void LoadPrefab(string graphicForLoad, LoadingDirection direction)
	{
		this.dir = direction;
		
		// The prefab is loaded from Resources under Loading/, for example Loading/LoadingPrefab by
		// default, and parented to the object named PopupCanvas.
		loadingPrefab = Instantiate(Resources.Load("Loading/" + graphicForLoad)) as GameObject;
		loadingPrefab.transform.SetParent(GameObject.Find("PopupCanvas").transform, false);
		loadingPrefab.transform.SetSiblingIndex(loadingPrefab.transform.parent.GetSiblingIndex() + 1);
		
		popupCanvasGroup = loadingPrefab.GetComponent<CanvasGroup>();
		popupCanvasGroup.alpha = 0f;
		
        switch (dir) 
		{
			case LoadingDirection.TopToBottom:
				loadingPrefab.transform.localPosition = topPosition;
				break;
		}
		
		TweenManager tweenManager = new TweenManager();
		// The move goes to the origin over timeForTween and calls MakePositiveTransition by name
		// on this object when it ends; meanwhile ValueTo fades alpha from 0 to 1 through
		// UpdateAlpha.
		tweenManager.MakeTween(MoveTween.MoveTo, loadingPrefab, 0f, 0f, 0f, timeForTween, iTween.EaseType.linear, true, "MakePositiveTransition", gameObject);
        tweenManager.ValueTo(gameObject, 0f, 1f, timeForTween, "UpdateAlpha");
    }

    private void UpdateAlpha(float alpha)
    {
        try
        {
            // The null check covers tween updates that arrive after MakeNegativeTransition has
            // destroyed the prefab.
            if (popupCanvasGroup != null)
                popupCanvasGroup.alpha = alpha;
        }
        catch 
        {

        }
    }
    
	public void StartInterfaceTransition(GameObject _interfaceToDestroy, LoadingDirection direction, string loadingPrefabName="LoadingPrefab")
	{
		if (direction == LoadingDirection.None_UseInterfaceAnimation)
		{
			useAnimation = true;
			
			interfaceToDestroy = _interfaceToDestroy;
			interfaceAnimator = interfaceToDestroy.GetComponent<Animator>();
			interfaceAnimator.SetTrigger("Hide");
			
			// Stays subscribed until ContinueAnimation sees the HideAnimation state, then
			// unsubscribes itself.
			AnimatorManager.onDoneAnimation += ContinueAnimation;
		}
		else
		{
			graphicForLoad = loadingPrefabName;
			LoadPrefab(graphicForLoad, direction);
		}
	}

	private void ContinueAnimation(AnimatorStateInfo stateinfo)
	{
		if (stateinfo.IsName("HideAnimation"))
		{
			MakePositiveTransition();
			AnimatorManager.onDoneAnimation -= ContinueAnimation;
		}
	}
	
	private void StartFinalPositionTween()
	{
		switch (dir)
		{
			case LoadingDirection.TopToBottom:
				TweenManager tween = new TweenManager();
				tween.MakeTween(MoveTween.MoveTo, loadingPrefab, 0, 0, 0, timeForTween, iTween.EaseType.linear, true, "MakeNegativeTransition", gameObject);
			    tween.ValueTo(gameObject, 1f, 0f, timeForTween, "UpdateAlpha");

                break;
		}
	}
	
	public void ContinueInterfaceTransition()
	{
		if(useAnimation)
        {
			// The animation path has no prefab to fade out, so the negative event fires at once.
			MakeNegativeTransition();
		}
        else
        {
			StartFinalPositionTween();
		}
	}
	
	private void MakePositiveTransition()
	{
		TriggerPositiveTransitionDoneEvent();
	}
	
	private void MakeNegativeTransition()
	{
		// Reset so the next transition uses the prefab path unless it asks for the interface
		// animation again.
		useAnimation = false;
		
		TriggerNegativeTransitionDoneEvent();	
		
		Destroy(loadingPrefab);
	}
}
