/*
 * Describes one in-app purchase product for display: its name, price, value, display text, a
 * best-offer flag, and Unity Purchasing metadata, which the constructor leaves unset.
 */
using UnityEngine; 
using System;
using UnityEngine.Purchasing;

[Serializable]
public class InAppData
{
    public string productName;
    public string productPrice;
    public string productValue;
    public string productDisplayValue;
    public bool isBestOfferAvailable;
    public ProductMetadata productMetadata;

    public InAppData(string _productName, string _productPrice, string _productValue, string _productDisplayValue
        ,bool _isBestOfferAvailable)
    {
        this.productName = _productName;
        this.productPrice = _productPrice;
        this.productValue = _productValue;
        this.productDisplayValue = _productDisplayValue;
        this.isBestOfferAvailable = _isBestOfferAvailable;
    }
}
