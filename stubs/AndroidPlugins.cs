// Stand-in for the prime31 Android plugins (Google Play billing, Twitter, Facebook); the real services are not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Billing. As the Android side does, it answers by name to the GameObject named
/// "AndroidManager": every purchase and restore ends unpaid in onDlgError.</summary>
public class IABAndroid
{
    /// <summary>For tests only: makes the next purchase paid, answered with SuccessPurchase and the
    /// product id. It is cleared by that purchase.</summary>
    public static bool PayNextPurchase;

    public static void init(string publicKey) { }

    public static void purchaseProduct(string productId)
    {
        if (PayNextPurchase)
        {
            PayNextPurchase = false;
            Answer("SuccessPurchase", productId);
        }
        else Answer("onDlgError", null);
    }

    public static void restoreTransactions() { Answer("onDlgError", null); }

    // Like UnitySendMessage: nothing happens if no active object has that name.
    static void Answer(string method, string value)
    {
        GameObject manager = GameObject.Find("AndroidManager");
        if (manager == null) { Debug.Log("IABAndroid: no AndroidManager object for " + method); return; }
        manager.SendMessage(method, value, SendMessageOptions.RequireReceiver);
    }
}

public class TwitterAndroid
{
    const string UserName = "player";
    static bool loggedIn;

    public static void init(string consumerKey, string consumerSecret) { TwitterAndroidManager.Initialized(); }

    public static bool isLoggedIn() { return loggedIn; }

    /// <summary>Logs in at once and fires loginDidSucceedEvent with the user name.</summary>
    public static void showLoginDialog()
    {
        loggedIn = true;
        TwitterAndroidManager.LoginSucceeded(UserName);
    }

    public static void postUpdate(string update)
    {
        Engine.Print("Twitter post: " + update);
        TwitterAndroidManager.RequestSucceeded(update);
    }
}

#pragma warning disable 67 // the failure events are never raised: logins and posts always succeed here
/// <summary>The Twitter plugin's events.</summary>
public class TwitterAndroidManager : MonoBehaviour
{
    public static event Action<string> loginDidSucceedEvent;
    public static event Action<string> loginDidFailEvent;
    public static event Action<object> requestSucceededEvent;
    public static event Action<string> requestFailedEvent;
    public static event Action twitterInitializedEvent;

    internal static void Initialized() { if (twitterInitializedEvent != null) twitterInitializedEvent(); }
    internal static void LoginSucceeded(string userName) { if (loginDidSucceedEvent != null) loginDidSucceedEvent(userName); }
    internal static void RequestSucceeded(object response) { if (requestSucceededEvent != null) requestSucceededEvent(response); }
}

public class FacebookAndroid
{
    static bool sessionValid;

    public static void init(string appId) { }

    public static bool isSessionValid() { return sessionValid; }

    /// <summary>Logs in at once.</summary>
    public static void loginWithRequestedPermissions(string[] permissions) { sessionValid = true; }

    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        Engine.Print("Facebook post: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}
