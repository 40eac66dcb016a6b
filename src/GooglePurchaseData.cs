using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

/// <summary>
/// Reads a Google Play receipt as Unity IAP gives it: the receipt's "Payload" is JSON whose "json"
/// field holds the purchase itself.
/// </summary>
public class GooglePurchaseData
{
    public GooglePurchaseJson json;

    public GooglePurchaseData(string receipt)
    {
        var receiptData = (Dictionary<string, object>)Json.Deserialize(receipt);
        var payload = (Dictionary<string, object>)Json.Deserialize((string)receiptData["Payload"]);
        var purchase = (Dictionary<string, object>)Json.Deserialize((string)payload["json"]);

        json = new GooglePurchaseJson();
        json.purchaseState = purchase["purchaseState"].ToString();
        // Milliseconds since 1970, e.g. "1530000000000".
        json.purchaseTime = purchase["purchaseTime"].ToString();
    }

    public class GooglePurchaseJson
    {
        public string purchaseState;
        public string purchaseTime;
    }
}
