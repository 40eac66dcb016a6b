/*
 * Drives screen changes in a Unity UI: it loads whole scenes (directly or through Photon), swaps
 * interface prefabs under a canvas found by name, and opens popup prefabs under a second canvas
 * with a back-history of popup names. Scene and interface loads are chained through one-shot
 * subscriptions to the loading animation's events: the screen is covered, the old UI is destroyed,
 * new content is created, and then the animation is continued and an event says the interface is
 * ready. Popup state (the current popup and the history list) is static, so every instance shares
 * it, and it is cleared when a popup-closed event fires or a scene or interface load begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;

public class AssetsLoaderManager : Singleton<AssetsLoaderManager> {

	/* **************************************************************
	 * Events, methods & delegates
	 * **************************************************************/
	public delegate void MiddleTransitionReached();
	public static event MiddleTransitionReached onMiddleTransitionReached;
	/// <summary>
	/// The null check avoids a NullReferenceException when nobody has subscribed; the other trigger
	/// methods below use the same pattern.
	/// </summary>
	public static void TriggerMiddleTransitionReachedEvent()
    {
		if(onMiddleTransitionReached != null)
        {
			onMiddleTransitionReached();
		}
    }

	public delegate void InterfaceWasLoaded();
	public static event InterfaceWasLoaded onInterfaceWasLoaded;
	public static void TriggerInterfaceWasLoadedEvent()
    {
		if(onInterfaceWasLoaded != null)
        {
			onInterfaceWasLoaded();
		}
    }

    public delegate void PopupWasClosed(string name);
    public static event PopupWasClosed onPopupWasClosed;
    public static void TriggerPopupWasClosedEvent(string name)
    {
        // The current popup and the whole back-history are cleared before listeners are notified,
        // so the next popup opened without a parent starts a fresh history.
        currentPopup = null;
        previousPopups = new List<string>();
        if (onPopupWasClosed != null)
        {
            onPopupWasClosed(name);
        }
    }

    public delegate void PopupWasOpened(string name);
	public static event PopupWasClosed onPopupWasOpened;
	public static void TriggerPopupWasOpenedEvent(string name)
    {
		if(onPopupWasOpened != null)
        {
			onPopupWasOpened(name);
		}
    }


	/* **************************************************************
	 * Private properties
	 * **************************************************************/
	private LoadingAnimationManager loadingAnimation;
	/// <summary>
	/// Adds the animation component to this GameObject the first time it is needed and reuses it
	/// after that.
	/// </summary>
	private LoadingAnimationManager LoadingAnimation{
		get{
			if(loadingAnimation == null){
				loadingAnimation = gameObject.AddComponent<LoadingAnimationManager>();
			}
			return loadingAnimation;
		}
	}

	private Transform interfaceCanvas;
    /// <summary>
    /// Looks the canvas up by name once and caches it. A cached Transform destroyed with its scene
    /// compares equal to null in Unity, so the lookup runs again in the next scene. GameObject.Find
    /// returns null when no object has that name, and reading transform then throws.
    /// </summary>
    private Transform InterfaceCanvas
    {
        get
        {
            if(interfaceCanvas == null){
				interfaceCanvas = GameObject.Find("InterfaceCanvas").transform;
			}
            return interfaceCanvas;
        }
    }

    private Transform popupCanvas;
    private Transform PopupCanvas
    {
        get
        {
            if (popupCanvas == null)
            {
                popupCanvas = GameObject.Find("PopupCanvas").transform;
            }
            return popupCanvas;
        }
    }

	
	/* **************************************************************
	 * Private variables
	 * **************************************************************/
	private string sceneToLoad;
	private string interfaceToLoad;

	/// <summary>
	/// The live interface instance; its name is set to the prefab name, and that name is what
	/// previousInterface records.
	/// </summary>
	public GameObject currentInterface;
	/// <summary>
	/// Static, so popup state outlives any single instance; it is set back to null by the closed
	/// event and by each scene or interface load.
	/// </summary>
	static GameObject currentPopup;
    
    private bool loadInterfaceInNewScene = false;
    private bool continueTransition = false;
    private bool usePhoton = false;


    /* **************************************************************
	 * Public methods
	 * **************************************************************/
    public string previousInterface{ get; set; }
    public string previousScene { get; set; }

	/// <summary>
	/// Loads nothing itself. It starts the covering animation and subscribes a handler to
	/// onPositiveTransitionDone, and that handler does the load once the screen is covered. Each
	/// handler removes itself, so a subscription lasts for one transition only.
	/// </summary>
	public void Load(string whatToLoad, LoadingType type, bool usePhoton = false){
        this.usePhoton = usePhoton;

        switch (type)
        {
		case LoadingType.Scene:
			previousScene = SceneManager.GetActiveScene().name;                                                                   
			// No interface is passed to the animation for a scene load, because the whole scene is
			// about to be replaced.
			LoadingAnimation.StartInterfaceTransition(null, LoadingDirection.TopToBottom, PrefabNames.LoadingPrefab.ToString());
			sceneToLoad = whatToLoad;
			continueTransition = true;
			LoadingAnimationManager.onPositiveTransitionDone += BeginLoadingLevelProcess;
			break;		
            case LoadingType.Interface:
                if (currentInterface != null)
                {
                    previousInterface = currentInterface.name;
                }
                LoadingAnimation.StartInterfaceTransition(currentInterface, LoadingDirection.TopToBottom, PrefabNames.LoadingPrefab.ToString());
                interfaceToLoad = whatToLoad;
                continueTransition = true;
                LoadingAnimationManager.onPositiveTransitionDone += BeginLoadingInterfaceProcess;
                break;
		}
	}

    /// <summary>
    /// Loads a scene and then an interface inside it within one transition. Setting
    /// loadInterfaceInNewScene makes ContinueLevelTransition build the interface after the scene
    /// arrives, instead of just finishing the animation.
    /// </summary>
    public void Load(string sceneName, string interfaceName, bool usePhoton = false)
    {
        this.usePhoton = usePhoton;

        LoadingAnimation.StartInterfaceTransition(null, LoadingDirection.TopToBottom, PrefabNames.LoadingPrefab.ToString());
        if (currentInterface != null)
        {
            previousInterface = currentInterface.name;
        }
        previousScene = SceneManager.GetActiveScene().name;

        sceneToLoad = sceneName;
        interfaceToLoad = interfaceName;
        continueTransition = true;
        loadInterfaceInNewScene = true;
        LoadingAnimationManager.onPositiveTransitionDone += BeginLoadingLevelProcess;
    }


    /// <summary>
    /// Back-history of popup names, used to return to earlier popups; a name is added only if it is
    /// not already present.
    /// </summary>
    static List<string> previousPopups = new List<string>();

	/// <summary>
	/// There are three cases. With a parent controller, the popup is created and handed to that
	/// parent, and the history is not touched. Without a parent but with a popup open, the open
	/// popup is closed and the new one is built in its close callback. With nothing open, the popup
	/// is simply created. Example: A is open and loading B gives history [A]; loading C gives [A,
	/// B]; loading ParentPopup takes B off, leaving [A], and reopens B.
	/// </summary>
	public void Load(string popupName, GenericInterfaceController parent = null){
		
			if(parent){
				currentPopup = Instantiate(Resources.Load ("Popups/" + popupName)) as GameObject;
				currentPopup.name = popupName;
				currentPopup.transform.SetParent(PopupCanvas, false);
				currentPopup.GetComponent<Animator>().enabled = false;
				// Each new popup starts with its Animator off, 1000 units above the canvas origin,
				// and with its CanvasGroup not interactable.
				currentPopup.transform.localPosition = new Vector3(0, 1000, 0);
				currentPopup.transform.localRotation = Quaternion.identity;
                currentPopup.GetComponent<CanvasGroup>().interactable = false;
				currentPopup.GetComponent<GenericPopup>().SetParent(parent);
				parent.PopupIsActive(currentPopup.GetComponent<GenericPopup>());
			}else if (currentPopup != null){
            // Asking for the ParentPopup name means going back: the last recorded name is taken
            // off the history and reopened. With an empty history the name is left unchanged.
            if (popupName == PopupNames.ParentPopup.ToString())
            {
                if (previousPopups.Count > 0)
                {
                    popupName = previousPopups[previousPopups.Count - 1];
                    // Remove drops the first match; since names are never added twice, that is the
                    // last entry just read.
                    previousPopups.Remove(popupName);
                }
            }
            else
            {
                // Records the popup being closed so that ParentPopup can return to it; the linear
                // check keeps each name in the list at most once.
                bool exists = false;
                for (int i = 0; i < previousPopups.Count; i++)
                {
                    if (previousPopups[i] == currentPopup.name)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    previousPopups.Add(currentPopup.name);
                }
            }
            // The popup is held in a local so the callback still refers to the one being closed
            // after currentPopup is reassigned.
            GameObject prevPopup = currentPopup;
            prevPopup.GetComponent<GenericPopup>().ClosePopup(false, () => LoadPopup(popupName, prevPopup));
            // The new popup is created, and its opened event raised, in the callback.
            return;
        }
            else
            {
                currentPopup = Instantiate(Resources.Load("Popups/" + popupName)) as GameObject;
                currentPopup.transform.SetParent(PopupCanvas, false);
                currentPopup.GetComponent<Animator>().enabled = false;
                currentPopup.transform.localPosition = new Vector3(0, 1000, 0);
                currentPopup.transform.localRotation = Quaternion.identity;
                currentPopup.name = popupName;
                currentPopup.GetComponent<CanvasGroup>().interactable = false;
            }
            // Reached only by the two branches that create the popup right away.
            TriggerPopupWasOpenedEvent(currentPopup.name);
	}

	/// <summary>
	/// Drops a name from the back-history so that ParentPopup will not return to it.
	/// </summary>
	public void RemoveParentPopup(string name)
    {
        previousPopups.Remove(name);
    }


    /// <summary>
    /// Builds the replacement popup and gives it the same parent controller as the popup it
    /// replaces. If any step throws, the exception is swallowed and the previous popup is closed
    /// with true instead.
    /// </summary>
    void LoadPopup(string popupName, GameObject prevPopup)
    {
        try
        {
            currentPopup = Instantiate(Resources.Load("Popups/" + popupName)) as GameObject;
            currentPopup.name = popupName;
            currentPopup.transform.SetParent(PopupCanvas, false);
            currentPopup.GetComponent<Animator>().enabled = false;
            currentPopup.transform.localPosition = new Vector3(0, 1000, 0);
            currentPopup.transform.localRotation = Quaternion.identity;
            currentPopup.GetComponent<GenericPopup>().SetParent(prevPopup.GetComponent<GenericPopup>().parent);
            currentPopup.GetComponent<CanvasGroup>().interactable = false;
            TriggerPopupWasOpenedEvent(currentPopup.name);
        }catch
        {
            prevPopup.GetComponent<GenericPopup>().ClosePopup(true, null);
        }
    }

	/// <summary>
	/// Runs once the screen is covered. It unsubscribes itself, destroys the old interface and
	/// popup, clears the popup history, and then instantiates the interface prefab from
	/// Resources/Interfaces.
	/// </summary>
	private void BeginLoadingInterfaceProcess(){
		LoadingAnimationManager.onPositiveTransitionDone -= BeginLoadingInterfaceProcess;

		Destroy(currentInterface);
		Destroy (currentPopup);
        previousPopups = new List<string>();
        currentPopup = null;
        currentInterface = Instantiate(Resources.Load("Interfaces/" + interfaceToLoad), new Vector3(0,10000,0), Quaternion.identity) as GameObject;
		currentInterface.transform.SetParent(InterfaceCanvas, false);
		currentInterface.name = interfaceToLoad;
		// Sibling index 0 makes the interface the first child of the canvas, so Unity UI draws it
		// behind the canvas's other children.
		currentInterface.transform.SetSiblingIndex (0);
        currentInterface.GetComponent<CanvasGroup>().interactable = false;

        // Every Load overload in this class sets continueTransition to true. When it is false,
        // only the middle-transition event is raised and the animation is not continued here;
        // ContinueInterfaceTransition is public so it can be continued later.
        if (continueTransition)
        {
            ContinueInterfaceTransition();
        }
        else
        {
            TriggerMiddleTransitionReachedEvent();
        }
    }

    public void ContinueInterfaceTransition()
    {
        // Subscribing first means the handler is in place even if the animation finishes during
        // the call.
        LoadingAnimationManager.onNegativeTransitionDone += LoadingInterfaceComplete;
        LoadingAnimation.ContinueInterfaceTransition();
    }

    private void LoadingInterfaceComplete(){
		LoadingAnimationManager.onNegativeTransitionDone -= LoadingInterfaceComplete;

        // Frees assets that are no longer referenced now that the old interface and popup are
        // destroyed.
        Resources.UnloadUnusedAssets();

        // With an Animator, the loaded event waits for the "Show" animation to finish; without
        // one, it fires at once.
        Animator animator = currentInterface.GetComponent<Animator>();
		if(animator != null){
			animator.SetTrigger("Show");
			AnimatorManager.onDoneAnimation += InterfaceAnimationComplete;
		}else{
            TriggerLoadingComplete();
		}
	}
	
	/// <summary>
	/// The done-animation event can report other states; this handler ignores them and unsubscribes
	/// only when ShowInterfaceAnimation finishes.
	/// </summary>
	private void InterfaceAnimationComplete(AnimatorStateInfo stateinfo){
		if(stateinfo.IsName ("ShowInterfaceAnimation")){
			AnimatorManager.onDoneAnimation -= InterfaceAnimationComplete;
			TriggerLoadingComplete();
		}
	}

	private void TriggerLoadingComplete(){
		TriggerInterfaceWasLoadedEvent();
	}

	/// <summary>
	/// Does the same teardown as the interface path, then loads a scene. The sceneLoaded handler is
	/// subscribed before the load so it is in place when the new scene reports in.
	/// </summary>
	private void BeginLoadingLevelProcess(){
		Destroy(currentPopup);
		Destroy(currentInterface);
        previousPopups = new List<string>();
        currentPopup = null;
        
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

        // With usePhoton, the level is loaded through PhotonNetwork.LoadLevel instead of
        // SceneManager.
        if(usePhoton){
            PhotonNetwork.LoadLevel(sceneToLoad);
        }else{
            SceneManager.LoadScene(sceneToLoad);
        }
        
		LoadingAnimationManager.onPositiveTransitionDone -= BeginLoadingLevelProcess;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode){
		// Unsubscribes at once so that later scene loads, including ones started elsewhere, do not
		// re-enter this flow.
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;

        if (continueTransition){
            ContinueLevelTransition();
        }else{
            TriggerMiddleTransitionReachedEvent();
        }
    }

	/// <summary>
	/// Either builds the requested interface in the new scene, clearing the flag first so it
	/// applies to one load only, or finishes the covering animation directly.
	/// </summary>
	public void ContinueLevelTransition()
    {
        if (loadInterfaceInNewScene)
        {
            loadInterfaceInNewScene = false;
            BeginLoadingInterfaceProcess();
        }
        else
        {
            LoadingAnimation.ContinueInterfaceTransition();
        }
    }

    public GameObject CurrentPopUp()
    {
        return currentPopup;
    }
}
