/*
 * Counts down a named period from a start time kept in the game status, so the countdown survives
 * restarts. Init stores the name, length and callback and, when asked, loads or creates the start
 * time and begins polling. On expiry the callback runs, then the saved entry is deleted and the
 * object destroyed. The remaining-time getters all derive from the same start time and length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TimeManager : MonoBehaviour {
	GameStatusTracker gameStatus;

	GameStatusTracker GameStatus {
		get {
			if (gameStatus == null) {
				gameStatus = Singleton<GameManager>.Instance.GameStatus;
			}
			return gameStatus;
		}
	}

	UnityAction<string> OnCompleteMethod;

	DateTime savedTime;

	TimeSpan expireTime;

	string saveName;

	/// <summary>
	/// With writeInSave false, no start time is loaded and no countdown runs until InitWriteInSave
	/// is called.
	/// </summary>
	public void Init (string name, TimeSpan _expireTime, UnityAction<string> _onCompleteMethod, bool writeInSave)
	{
		expireTime = _expireTime;
		saveName = name;
		OnCompleteMethod = _onCompleteMethod;
		if (writeInSave) {
			InitWriteInSave();
		}
	}

	public void InitWriteInSave ()
	{
		savedTime = LoadTime (saveName);
		CheckIfTimeExpire ();
	}

	public bool CheckIfExistInSave ()
	{
		return GameStatus.CheckIfExistInTimeHolder (saveName);
	}

	void CheckIfTimeExpire ()
	{
		StartCoroutine (Countdown ());
	}

	IEnumerator Countdown ()
	{
		while (true) {
			TimeSpan difference = SubstractTime (savedTime);
			// Integer division turns nonzero once the whole elapsed seconds reach the length: with
			// 3600 s, 3599 elapsed gives 0 and 3600 gives 1.
			if ((int)difference.TotalSeconds / (int)expireTime.TotalSeconds > 0) {
				// The callback runs before TimeExipre removes the saved entry and destroys this
				// object.
				OnCompleteMethod (saveName);
				TimeExipre();
			}

			// WaitForSeconds uses scaled time, so polling slows while Time.timeScale is below 1.
			yield return new WaitForSeconds (0.5f);
		}
	}

	public void TimeExipre ()
	{
		GameStatus.DeleteTimeFromTimeHolder (saveName);
		GameStatus.SaveGameStatus ();
		StopAllCoroutines ();
		Destroy (gameObject);
	}

	public double GetRemainingHours ()
	{

		TimeSpan remainingTime = SubstractTime (savedTime);
		// Elapsed minus length stays negative while the countdown runs, and Math.Abs turns it into
		// the remaining amount, e.g. a 2 h length after 30 min gives 1.5.
		remainingTime = remainingTime.Subtract (expireTime);
		return Math.Abs (remainingTime.TotalHours);
	}

	public double GetRemainingMinutes ()
	{
		TimeSpan remainingTime = SubstractTime (savedTime);
		remainingTime = remainingTime.Subtract (expireTime);
		return Math.Abs (remainingTime.TotalMinutes);
	}

	public double GetRemainingSeconds ()
	{
		TimeSpan remainingTime = SubstractTime (savedTime);
		remainingTime = remainingTime.Subtract (expireTime);
		return Math.Abs (remainingTime.TotalSeconds);
	}

	public TimeSpan GetRemainingTimeSpan ()
	{
		TimeSpan remainingTime = SubstractTime (savedTime);
		remainingTime = remainingTime.Subtract (expireTime);
		// Unlike the other getters, this keeps the sign, so the result is negative until expiry.
		return remainingTime;
	}

	public string GetRemainingTime ()
	{
		TimeSpan remainingTime = SubstractTime (savedTime);
		remainingTime = remainingTime.Subtract (expireTime);
		// Uses component values, so any whole days are dropped from the hours field.
		return string.Format (
			"{0:D2}:{1:D2}:{2:D2}",
			Mathf.Abs (remainingTime.Hours),
			Mathf.Abs (remainingTime.Minutes),
			Mathf.Abs (remainingTime.Seconds)
		);
	}

	TimeSpan SubstractTime (DateTime oldTime)
	{
		return DateTime.Now.Subtract (oldTime);
	}

	public DateTime LoadTime (string saveName)
	{
		// A missing entry means a new countdown: the current time is saved and returned as the
		// start.
		if (!GameStatus.CheckIfExistInTimeHolder (saveName)) {
			SaveTime (saveName);
			return DateTime.Now;
		}
		long savedTimeInBinary = Convert.ToInt64 (GameStatus.GetValueFromKeyTimeHodler (saveName));
		return DateTime.FromBinary (savedTimeInBinary);
	}

	public void SaveTime (string saveName)
	{
		GameStatus.AddTimeToTimeHolder (saveName, DateTime.Now.ToBinary ().ToString (), expireTime.ToString ());
		GameStatus.SaveGameStatus ();
	}
}
