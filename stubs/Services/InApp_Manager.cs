// Stand-in for the store (InApp_Manager and UnityEngine.Purchasing's Product), which cannot be had here: no products are loaded and every purchase answers unpaid.
using System;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductMetadata metadata;
    }
}

public class InApp_Manager
{
    public static InApp_Manager Instance { get; } = new InApp_Manager();

    /// <summary>Called when a purchase is paid; the stand-in never calls it.</summary>
    public static Action OnComplete;

    /// <summary>Nothing to set up: the stand-in has no store to connect to.</summary>
    public void Init()
    {
    }

    /// <summary>No products are loaded, so there is none to return.</summary>
    public UnityEngine.Purchasing.Product GetProduct(INAPPITEM item)
    {
        return null;
    }

    /// <summary>Answers unpaid: grants nothing and leaves OnComplete uncalled.</summary>
    public void BuyProductID(INAPPITEM item)
    {
        Debug.Log("Store: purchase of " + item + " refused, unpaid");
    }
}
