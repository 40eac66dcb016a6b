/*
 * Runs the timed special offer kept in the game status. ActivateSpecialOffer picks a tier from
 * championship progress, marks the offer in progress, saves and starts a named countdown. When
 * that countdown ends, LastChance moves the state on and raises onSpecialOfferExpire.
 * CloseSpecialOffer clears the state and stops the countdown. Init must be called at startup so
 * that an offer still in progress resumes its timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour {

	GameStatusTracker gameStatus;
	TimeManager timeManager;

	public GameStatusTracker GameStatus {
		get {
			if (gameStatus == null) {
				gameStatus = Singleton<GameManager>.Instance.GameStatus;
			}
			return gameStatus;
		}
	}

	/// <summary>
	/// Offers are keyed by tier, and only keys 3 to 7 exist, so a lookup with any other tier throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<int, SpecialOfferProperties> specialOfferCollection = new Dictionary<int, SpecialOfferProperties>
		() {
			{ //Mercedes G63 6x6
				3, new SpecialOfferProperties (
					new SpecialOfferContent ("MercedesG636x6", 40000),
					462,
					new TimeSpan (2, 0, 0),
					50
				)
			},
			{ //Porshe Panamera
				4, new SpecialOfferProperties (
					new SpecialOfferContent ("PorschePanamera2017", 60000),
					745,
					new TimeSpan (1, 0, 0),
					50
				)
			},
			{ //Ferrari California T
				5, new SpecialOfferProperties (
					new SpecialOfferContent ("FerrariCaliforniaT", 80000),
					880,
					new TimeSpan (4, 0, 0),
					60
				)
			},
			{ //Ferrari F12
				6, new SpecialOfferProperties (
					new SpecialOfferContent ("FerrariF12", 200000),
					2500,
					new TimeSpan (2, 0, 0),
					60
				)
			},
			{ //Bugatti Chiron
				7, new SpecialOfferProperties (
					new SpecialOfferContent ("BugattiChiron", 500000),
					5112,
					new TimeSpan (1, 0, 0),
					70
				)
			}
		};

	public static event SpecialOfferExpire onSpecialOfferExpire;

	public static void TriggerSpecialOfferExpireEvent ()
	{
		if (SpecialOfferManager.onSpecialOfferExpire != null) {
			SpecialOfferManager.onSpecialOfferExpire ();
		}
	}

	public void Init ()
	{
		CheckOffers ();
	}

	void CheckOffers ()
	{
		if (GameStatus.SpecialOfferInfo.state == SpecialOfferState.InProgress) {
			// The timer name includes the tier, so the wrapper reuses a live timer with that name
			// and the start time saved under that name carries across sessions.
			timeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager (
				"SpecialOffer_" + GameStatus.SpecialOfferInfo.tier,
				GetSpecialOfferTime (GameStatus.SpecialOfferInfo.tier),
				LastChance
			);
		}
	}

	TimeSpan GetSpecialOfferTime (int tier)
	{
		return specialOfferCollection [tier].time;
	}

	void LastChance (string name)
	{
		GameStatus.SpecialOfferInfo.state = SpecialOfferState.LastChance;
		GameStatus.SaveGameStatus ();
		TriggerSpecialOfferExpireEvent ();
	}

	public TimeManager GetTimeManager ()
	{
		return timeManager;
	}

	public void ActivateSpecialOffer ()
	{
		GameStatus.SpecialOfferInfo.state = SpecialOfferState.InProgress;
		// The tier is two above the completed championship tier, e.g. TierCompleteChampionship 1
		// gives offer key 3; values above 5 have no entry.
		GameStatus.SpecialOfferInfo.tier = GameStatus.TierCompleteChampionship + 2;
		GameStatus.SaveGameStatus ();
		CheckOffers ();
	}

	public void CloseSpecialOffer ()
	{
		GameStatus.SpecialOfferInfo.state = SpecialOfferState.Empty;
		if (timeManager != null) {
			// Deletes the saved start time and destroys the timer object, so a later activation
			// starts a fresh countdown.
			timeManager.TimeExipre ();
		}
		GameStatus.SaveGameStatus (true);
	}

	public SpecialOfferProperties GetSpecialOfferProperties (int tier)
	{
		return specialOfferCollection [tier];
	}
}
