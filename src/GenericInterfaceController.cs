using UnityEngine;

/// <summary>
/// Base of every screen: TopBar and the *Interface screens. A press on one of the screen's own
/// buttons reaches PerformClickActions, but only while its buttons are enabled and no popup it
/// opened is showing. The loaders leave a screen non-interactable; it is enabled once it has been
/// shown (AllWasLoaded for screens the loader brings in, TopBar for the menus it hosts).
/// </summary>
public class GenericInterfaceController : MonoBehaviour
{
	/// <summary>
	/// Set while a popup opened with this screen as parent is showing; PopupWasClosed clears it.
	/// </summary>
	public bool popUpIsActive;

	/// <summary>
	/// While true the hardware back key is ignored. Set by each back press, so one press is
	/// handled per screen state; the screens clear it when they are usable again.
	/// </summary>
	protected bool backButtonPressed;

	private bool buttonsEnabled;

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

	public virtual void Start()
	{
		UserInputManager.onButtonDown += UserInputManager_onButtonDown;

		ListenForInterfaceWasLoadedEvent();
	}

	public virtual void OnDestroy()
	{
		UserInputManager.onButtonDown -= UserInputManager_onButtonDown;
		AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
		AssetsLoaderManager.onInterfaceWasLoaded -= AllWasLoaded;
	}

	/// <summary>
	/// Buttons act on the press, not the release, so a held button (the pedal) acts at once.
	/// Buttons of another screen or popup, even one nested in this screen, are not this screen's.
	/// </summary>
	private void UserInputManager_onButtonDown(GameObject button)
	{
		if (!buttonsEnabled || popUpIsActive)
		{
			return;
		}

		GameObject ownButton = UserInputManager.OwnButton(this, button);
		if (ownButton != null)
		{
			PerformClickActions(ownButton);
		}
	}

	public virtual void PerformClickActions(GameObject button)
	{
	}

	/// <summary>
	/// Called by the loader when it opens a popup with this screen as parent. The screen is turned
	/// off until the popup closes with ClosePopup(true). Each popup adds one subscription, which
	/// PopupWasClosed removes again.
	/// </summary>
	public void PopupIsActive(GenericPopup popup)
	{
		popUpIsActive = true;
		// Once, however many popups of a chain open on this screen.
		AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
		AssetsLoaderManager.onPopupWasClosed += PopupWasClosed;
		DisableButtons();
	}

	public virtual void PopupWasClosed(string name)
	{
		AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
		popUpIsActive = false;
	}

	/// <summary>
	/// Screens the loader brings in wait for its "loaded" event; the menus TopBar hosts override
	/// this with nothing, since TopBar enables them itself.
	/// </summary>
	public virtual void ListenForInterfaceWasLoadedEvent()
	{
		AssetsLoaderManager.onInterfaceWasLoaded += AllWasLoaded;
	}

	/// <summary>
	/// The screen is in place: it becomes interactable and its buttons work. Runs once.
	/// </summary>
	public virtual void AllWasLoaded()
	{
		AssetsLoaderManager.onInterfaceWasLoaded -= AllWasLoaded;

		EnableButtons();
	}

	/// <summary>
	/// Reached by the hardware back key when no popup is open.
	/// </summary>
	public virtual void BackButtonPresssed()
	{
		backButtonPressed = true;
	}

	internal void BackKeyPressed()
	{
		if (popUpIsActive || backButtonPressed)
		{
			return;
		}

		BackButtonPresssed();
	}

	/// <summary>
	/// Input back on: the back key is taken again (DisableButtons overrides mark it handled while
	/// buttons are off).
	/// </summary>
	public virtual void EnableButtons()
	{
		buttonsEnabled = true;
		backButtonPressed = false;
		GetComponent<CanvasGroup>().interactable = true;
	}

	public virtual void DisableButtons()
	{
		buttonsEnabled = false;
		GetComponent<CanvasGroup>().interactable = false;
	}
}
