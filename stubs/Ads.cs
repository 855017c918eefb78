// Stand-in for an ad network: shows a rewarded ad and reports that it was watched to the end.
using System;
using UnityEngine;

public static class AdNetwork
{
    public static void ShowRewarded(Action<bool> onClosed)
    {
        Debug.Log("Ad: rewarded ad watched");
        onClosed(true);
    }
}
