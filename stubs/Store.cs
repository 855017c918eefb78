// Stand-in for the app store's billing: every purchase is answered as not paid. Only test code
// switches it to paid, through the private field.
using System;
using UnityEngine;

public static class Store
{
    private static bool paid;

    public static void Purchase(string productId, Action<bool> onResult)
    {
        Debug.Log("Store: purchase " + productId + (paid ? " paid" : " not paid"));
        onResult(paid);
    }
}
