/*
 * Creates timer objects under the GameManager. If an object with the same name exists, it returns
 * that object's TimeManager without re-initialising it, so a new length or callback is then
 * ignored.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TimeManagerWrapper : MonoBehaviour
{
	public TimeManager CreateNewTimeManager (string name, TimeSpan time, UnityAction<string> _method, bool writeInSave = true)
	{
		GameObject timerManager = GameObject.Find (name);
		if (timerManager) {
			return timerManager.GetComponent<TimeManager> ();
		}
		timerManager = new GameObject (name);
		timerManager.transform.SetParent (Singleton<GameManager>.Instance.transform, false);
		TimeManager newTimeManager = timerManager.AddComponent<TimeManager> ();
		newTimeManager.Init (name, time, _method, writeInSave);
		return newTimeManager;
	}
}
