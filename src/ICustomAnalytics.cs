/*
 * Analytics contract that covers SDK initialization, design and progression events, Google Play
 * purchases with receipt and signature, and named rich events that carry string key-value data.
 */
using System.Collections.Generic;

public interface ICustomAnalytics
{
	void NewDesignEvent(string message);

	void NewProgressionEvent(LevelStatus levelStatus, string levelName);

	void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature);

	void InitializeSDK();

	void TrackRichEvent(string eventName, Dictionary<string, string> purchaseEvent);
}
