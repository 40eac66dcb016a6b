/*
 * Shows guided interface tutorials from a fixed table of entries: a dimmed overlay with a popup,
 * an optional copy of the target control and a pointing hand. ShowInterfaceTutorial checks the
 * table, the saved seen flags and the per-session flag before LoadInterfaceTutorial builds the
 * overlay. The overlay stays until TriggerInterfaceTutorialDone raises onInterfaceTutorialDone,
 * which removes it and restores the time scale. Entries can be retargeted or enabled at runtime,
 * but these changes live only in memory.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

	public delegate void AnimationHandDone ();

	/// <summary>
	/// LoadInterfaceTutorial subscribes DestroyInterfaceAnimation here, so raising this event
	/// closes the overlay being shown.
	/// </summary>
	public static event AnimationHandDone onInterfaceTutorialDone;

	public static void TriggerInterfaceTutorialDone ()
	{
		if (onInterfaceTutorialDone != null) {
			onInterfaceTutorialDone ();
		}
	}

	/// <summary>
	/// One table row: which tutorial, the name of the scene object to point at, the hand
	/// orientation, and the activation and seen flags.
	/// </summary>
	class InterfaceTutorial {
		public TutorialTypes id;
		public string gameObjectName;
		public bool canBeActivated;
		public HandDirection mirror;
		public bool oneTime;
		/// <summary>
		/// Set only in memory, and only for oneTime entries; the persistent seen state is read from
		/// the game status instead.
		/// </summary>
		public bool hasSeen;
		int disabled = -1;

		public InterfaceTutorial (TutorialTypes _id, string _gameObjectName, HandDirection _mirror, bool _oneTime = true, bool _activated = true)
		{
			id = _id;
			gameObjectName = _gameObjectName;
			canBeActivated = _activated;
			mirror = _mirror;
			oneTime = _oneTime;
			hasSeen = false;
		}

		public void ChangeObject (string _gameObjectName)
		{
			gameObjectName = _gameObjectName;
		}
	}

	GameStatusTracker gameStatus;

	GameObject handAnimation;
	GameObject interfaceAnimation;

	bool tutorialIsActive = false;

	GameStatusTracker GameStatus {
		get {
			if (gameStatus == null) {
				gameStatus = Singleton<GameManager>.Instance.GameStatus;
			}
			return gameStatus;
		}
	}

	/// <summary>
	/// Entries built with the last argument false stay disabled until ActivateTutorial enables
	/// them. The force-shift entry is not one-time, so it can appear again in the same session.
	/// </summary>
	InterfaceTutorial[] interfaceTutorial = new InterfaceTutorial[] {
		new InterfaceTutorial (TutorialTypes.TutorialAccPedalPopup, "Accelerate", HandDirection.Right),
		new InterfaceTutorial (TutorialTypes.TutorialShiftGearPopup, "ShiftUp", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialForceShiftGearPopup, "ShiftUp", HandDirection.Bottom, false),
		new InterfaceTutorial (TutorialTypes.TutorialBuyCarsPopup, "BuyCars", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialRaceFirstTime, "Play", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialUpgradePopup, "Upgrades", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialUpgradeNitroPopup, "Nitro", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialBuyNitroFirstUpgradePopup, "BuyButton", HandDirection.Left),
		new InterfaceTutorial (TutorialTypes.TutorialBuyNitroSecondUpgradePopup, "BuyUpgradeButton", HandDirection.Right),
		new InterfaceTutorial (TutorialTypes.TutorialRaceSecondTime, "Play", HandDirection.Bottom),
		new InterfaceTutorial (TutorialTypes.TutorialSelectFirstRaceMap, "Championship_1", HandDirection.Right),
		new InterfaceTutorial (TutorialTypes.TutorialSelectSecondRaceMap, "Championship_1", HandDirection.Right),

		new InterfaceTutorial (TutorialTypes.TutorialOpenCrateOnTime, "Slot_1", HandDirection.Left),
		new InterfaceTutorial (TutorialTypes.TutorialOpenCrateOnTimePopup, "OpenButton", HandDirection.Right),

		new InterfaceTutorial (TutorialTypes.TutorialDailyRewardPopup, "DailyRewardButton", HandDirection.Right),
		new InterfaceTutorial (TutorialTypes.TutorialClaimDailyRewardPopup, "Day_1", HandDirection.Left),

		new InterfaceTutorial (TutorialTypes.TutorialOpenUltimateCrateOnCoins, "OpenNowButton", HandDirection.Right),

		new InterfaceTutorial (TutorialTypes.TutorialRememberToOpenBoxFirstPopup, "Slot_1", HandDirection.Left, true,false),
		new InterfaceTutorial (TutorialTypes.TutorialRememberToOpenBoxSecondPopup, "Slot_1", HandDirection.Left, true,false),

		new InterfaceTutorial (TutorialTypes.TutorialRememberToOpenBoxOnTimeFirstPopup, "OpenButton", HandDirection.Right,true,false),
		new InterfaceTutorial (TutorialTypes.TutorialRememberToOpenBoxOnTimeSecondPopup, "OpenButton", HandDirection.Right,true,false),

	};

	/// <summary>
	/// Retargets every entry with this id to a different scene object name.
	/// </summary>
	public void ChangeGameobject (TutorialTypes tutorial, string name)
	{
		for (int n = 0; n < interfaceTutorial.Length; n++) {
			if (interfaceTutorial [n].id == tutorial) {
				interfaceTutorial [n].ChangeObject (name);
			}
		}
	}

	public void ShowInterfaceTutorial (TutorialTypes tutType, bool showBg = true, float timeScale = 1F)
	{
		if (!TutorialCanBeActivated (tutType)) {
			return;
		}
		for (int n = 0; n < interfaceTutorial.Length; n++) {
			if (interfaceTutorial [n].id == tutType) {
				// Requires both that the saved status has not recorded the tutorial and that it
				// was not shown this session; the break stops after the first entry shown.
				if (!GameStatus.TutorialWasSeen (interfaceTutorial [n].id) && !interfaceTutorial [n].hasSeen) {
					LoadInterfaceTutorial (interfaceTutorial [n].id, interfaceTutorial [n].gameObjectName, interfaceTutorial [n].mirror, showBg, timeScale);
					if (interfaceTutorial [n].oneTime) {
						interfaceTutorial [n].hasSeen = true;
					}
					break;
				}
			}
		}
	}

	public void LoadInterfaceTutorial (TutorialTypes id, string name, HandDirection mirror, bool showBg, float timeScale)
	{
		// TutorialOpenUltimateCratePopup has no table row, so it would always fail the gate; it is
		// let through here explicitly.
		if (!TutorialCanBeActivated (id) && id != TutorialTypes.TutorialOpenUltimateCratePopup) {
			return;
		}
		// The speed is changed only once the target is found and the overlay shown. Only
		// DestroyInterfaceAnimation sets it back to 1.
		GameObject focusedObject = GameObject.Find (name);
		// If the target is not in the scene, nothing is built and no handler is subscribed.
		if (focusedObject) {
			Time.timeScale = timeScale;
			interfaceAnimation = Instantiate (Resources.Load<GameObject> ("Loading/TutorialBg"));
			interfaceAnimation.name = id.ToString ();
			interfaceAnimation.transform.SetParent (GameObject.Find ("PopupCanvas").transform, false);
			// The popup prefab is loaded by the enum name, so each id needs a matching resource.
			GameObject popup = Instantiate (Resources.Load ("Popups/Tutorials/" + id.ToString ())) as GameObject;
			popup.name = id.ToString ();
			popup.transform.SetParent (interfaceAnimation.transform, false);
			popup.GetComponent<Animator> ().enabled = false;
			GameObject bgObject;
			if (showBg) {
				// The copy sits inside the overlay at the target's position, so the control shows
				// above the dimmed background.
				bgObject = Instantiate (focusedObject);
				bgObject.name = name;
				bgObject.transform.SetParent (interfaceAnimation.transform, false);
				bgObject.transform.position = focusedObject.transform.position;
			} else {
				bgObject = focusedObject;
			}
			handAnimation = Instantiate (Resources.Load ("Loading/TutorialHand")) as GameObject;
			handAnimation.transform.SetParent (interfaceAnimation.transform, false);
			handAnimation.transform.position = bgObject.transform.position;
			// Top flips the hand vertically, Left flips it horizontally and Right resets the
			// scale; Bottom keeps the prefab's own scale.
			if (mirror == HandDirection.Top) {
				handAnimation.transform.localScale = new Vector3 (1, -1, 1);
			}
			if (mirror == HandDirection.Left) {
				handAnimation.transform.localScale = new Vector3 (-1, 1, 1);
			}
			if (mirror == HandDirection.Right) {
				handAnimation.transform.localScale = new Vector3 (1, 1, 1);
			}

			// One subscription is added per overlay built; DestroyInterfaceAnimation removes it
			// again, so it fires once.
			onInterfaceTutorialDone += DestroyInterfaceAnimation;
			if (!showBg) {
				interfaceAnimation.GetComponent<Image> ().enabled = false;
			}
		}
	}

	/// <summary>
	/// Destroying the overlay root also removes the popup, the copied control and the hand parented
	/// to it.
	/// </summary>
	void DestroyInterfaceAnimation ()
	{
		Time.timeScale = 1;
		Destroy (interfaceAnimation);
		onInterfaceTutorialDone -= DestroyInterfaceAnimation;
	}

	public void ActivateTutorial (TutorialTypes id)
	{
		for (int n = 0; n < interfaceTutorial.Length; n++) {
			if (interfaceTutorial [n].id == id) {
				interfaceTutorial [n].canBeActivated = true;
			}
		}
	}

	/// <summary>
	/// Reports the first matching entry's enabled flag, or false for an id with no entry.
	/// </summary>
	public bool TutorialIsActive (TutorialTypes id)
	{
		for (int n = 0; n < interfaceTutorial.Length; n++) {
			if (interfaceTutorial [n].id == id) {
				return interfaceTutorial [n].canBeActivated;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike TutorialIsActive, this is true if any entry with the id is enabled.
	/// </summary>
	bool TutorialCanBeActivated (TutorialTypes id)
	{
		for (int n = 0; n < interfaceTutorial.Length; n++) {
			if (interfaceTutorial [n].id == id && interfaceTutorial [n].canBeActivated) {
				return true;
			}
		}
		return false;
	}
}
