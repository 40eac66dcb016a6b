using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every popup. The loader spawns a popup off-screen (local y 1000) with its Animator off
/// and not interactable; Start moves it into place, and only then does it take input
/// (EnablePopup). A press on one of its own buttons reaches PerformClickActionsPopup.
/// </summary>
public class GenericPopup : MonoBehaviour
{
	/// <summary>
	/// Popups that are open, in the order they were opened; the last one is in front and gets the
	/// hardware back key.
	/// </summary>
	private static List<GenericPopup> openPopups = new List<GenericPopup>();

	/// <summary>
	/// The screen that opened it; null for a popup opened without one. Set by the loader, not
	/// saved with the prefab.
	/// </summary>
	[System.NonSerialized]
	public GenericInterfaceController parent;

	private float timeForTween = 0.2f;

	private bool inputEnabled;
	private bool closing;
	private bool takenOut;
	private bool autoDestroy;
	private UnityAction actionWhenPopupCloses;

	public GameStatusTracker GameStatus
	{
		get { return GameManager.Instance.GameStatus; }
	}

	public SoundLoaderManager SoundLoader
	{
		get { return GameManager.Instance.SoundLoader; }
	}

	public AssetsLoaderManager AssetsLoader
	{
		get { return GameManager.Instance.AssetsLoader; }
	}

	public SettingsManager SettingsManager
	{
		get { return GameManager.Instance.SettingsManager; }
	}

	public virtual void Start()
	{
		openPopups.Add(this);
		UserInputManager.onButtonDown += UserInputManager_onButtonDown;

		// The tween ignores the time scale, so popups shown while the game is paused come in too.
		TweenManager tweenManager = new TweenManager();
		tweenManager.MakeTween(MoveTween.MoveTo, gameObject, 0f, 0f, 0f, timeForTween, iTween.EaseType.linear, true, "PopupWasBroughtIn", gameObject);
	}

	protected void PopupWasBroughtIn()
	{
		// Closed before it finished coming in: it stays without input.
		if (closing)
		{
			return;
		}

		GetComponent<Animator>().enabled = true;
		EnablePopup();
	}

	public virtual void OnDestroy()
	{
		openPopups.Remove(this);
		UserInputManager.onButtonDown -= UserInputManager_onButtonDown;
	}

	/// <summary>
	/// Same rule as the screens: acts on the press, only for its own buttons, only while it takes
	/// input.
	/// </summary>
	private void UserInputManager_onButtonDown(GameObject button)
	{
		if (!inputEnabled)
		{
			return;
		}

		GameObject ownButton = UserInputManager.OwnButton(this, button);
		if (ownButton != null)
		{
			PerformClickActionsPopup(ownButton);
		}
	}

	public virtual void PerformClickActionsPopup(GameObject button)
	{
	}

	public void SetParent(GenericInterfaceController parent)
	{
		this.parent = parent;
	}

	/// <summary>
	/// The popup takes input. Called once it is in place, and again after DisablePopup.
	/// </summary>
	public virtual void EnablePopup()
	{
		inputEnabled = true;
		GetComponent<CanvasGroup>().interactable = true;
	}

	public void DisablePopup()
	{
		inputEnabled = false;
		GetComponent<CanvasGroup>().interactable = false;
	}

	/// <summary>
	/// Reached by the hardware back key while this popup is in front. Closes it unless overridden.
	/// </summary>
	public virtual void BackButtonPresssed()
	{
		ClosePopup();
	}

	internal void BackKeyPressed()
	{
		if (!inputEnabled)
		{
			return;
		}

		BackButtonPresssed();
	}

	internal static GenericPopup FrontPopup()
	{
		if (openPopups.Count == 0)
		{
			return null;
		}

		return openPopups[openPopups.Count - 1];
	}

	/// <summary>
	/// Takes the popup out (no more input), then destroys it; when autoDestroy is true it raises the
	/// loader's popup-closed event and turns the parent screen back on; last it runs the action.
	/// With false the parent stays off: the action opens the next popup over it. A second
	/// call while it is leaving only replaces the arguments (the last call decides); a call after
	/// it is taken out runs the ending again with the new arguments, but does not destroy it again.
	/// </summary>
	public virtual void ClosePopup(bool autoDestroy = true, UnityAction actionWhenPopupCLoses = null)
	{
		this.autoDestroy = autoDestroy;
		actionWhenPopupCloses = actionWhenPopupCLoses;

		if (closing)
		{
			if (takenOut)
			{
				PopupWasTakenOut();
			}
			return;
		}

		closing = true;
		DisablePopup();

		TweenManager tweenManager = new TweenManager();
		tweenManager.MakeTween(MoveTween.MoveTo, gameObject, 0f, 1000f, 0f, timeForTween, iTween.EaseType.linear, true, "PopupWasTakenOut", gameObject);
	}

	protected void PopupWasTakenOut()
	{
		// Destroyed once: DestroyPopup may load the next popup, and the loader closes this one again.
		if (!takenOut)
		{
			takenOut = true;
			openPopups.Remove(this);

			DestroyPopup();
		}

		// A popup that hands over to the next one of a chain (autoDestroy false) keeps the back-stack
		// and its parent waiting: the chain is closed when its last popup goes.
		if (autoDestroy)
		{
			AssetsLoaderManager.TriggerPopupWasClosedEvent(name);
		}

		if (autoDestroy && parent != null)
		{
			parent.EnableButtons();
		}

		UnityAction action = actionWhenPopupCloses;
		actionWhenPopupCloses = null;
		if (action != null)
		{
			action();
		}
	}

	public virtual void DestroyPopup()
	{
		Destroy(gameObject);
	}
}
