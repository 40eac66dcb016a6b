/*
 * Holds one store product's name, store ID, product type, platform ID overrides and granted value,
 * plus price fields the constructor leaves at their defaults.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopElement
{
    public ShopProductNames productName;
    public int order;
    public string storeID;
    public ProductType productType;
    public string overrideGooglePlay;
    public string overrideIOS;
    public int value;

    public int price;
    public string priceString = "NA";
    public string isoCurrencyCode;

    public ShopElement(ShopProductNames _productName, string _storeId, ProductType _productType, int _value, string _overrideGooglePlay = "", string _overrideIOS = "")
    {
        productName = _productName;
        storeID = _storeId;
        productType = _productType;
        overrideGooglePlay = _overrideGooglePlay;
        overrideIOS = _overrideIOS;
        // The sort order follows the product-name enum's numeric value.
        order = (int)_productName;
        value = _value;
    }
}
