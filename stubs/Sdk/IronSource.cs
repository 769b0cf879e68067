// Stand-in for the IronSource ads SDK (IronSource, IronSourcePlacement, IronSourceEvents); not the SDK's code.
// Ads are "shown" at once: the events the SDK would raise after the ad are raised before the call returns.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    private static IronSource _agent;

    public static bool VideoAvailable = true;
    public static bool InterstitialReady = true;
    public static readonly List<string> Calls = new List<string>();

    static IronSource()
    {
        Host.Reset += Clear;
    }

    public static IronSource Agent
    {
        get { return _agent ?? (_agent = new IronSource()); }
    }

    public bool isRewardedVideoAvailable()
    {
        Record("isRewardedVideoAvailable", VideoAvailable.ToString());
        return VideoAvailable;
    }

    public void showRewardedVideo(string placementName)
    {
        Record("showRewardedVideo", placementName);
        if (VideoAvailable)
        {
            IronSourceEvents.RaiseRewarded(new IronSourcePlacement(placementName));
        }
        // The close is raised even when no video is available, whereas the SDK reports a failed
        // show and raises no close.
        IronSourceEvents.RaiseRewardedClosed();
    }

    /// <summary>
    /// No offerwall opens, unlike the SDK, so credits arrive only through the host's
    /// CreditOfferwall.
    /// </summary>
    public void showOfferwall()
    {
        Record("showOfferwall", null);
    }

    public void loadInterstitial()
    {
        Record("loadInterstitial", null);
    }

    public bool isInterstitialReady()
    {
        Record("isInterstitialReady", InterstitialReady.ToString());
        return InterstitialReady;
    }

    /// <summary>
    /// If InterstitialReady is false, nothing is raised, whereas the SDK reports a failed show.
    /// </summary>
    public void showInterstitial()
    {
        Record("showInterstitial", null);
        if (InterstitialReady)
        {
            IronSourceEvents.RaiseInterstitialClosed();
        }
    }

    private static void Record(string call, string argument)
    {
        Console.WriteLine("[IronSource] " + call + (argument == null ? "" : " " + argument));
        Calls.Add(argument == null ? call : call + ":" + argument);
    }

    private static void Clear()
    {
        VideoAvailable = true;
        InterstitialReady = true;
        Calls.Clear();
    }
}

public class IronSourcePlacement
{
    private readonly string _placementName;

    public IronSourcePlacement(string placementName)
    {
        _placementName = placementName;
    }

    public string getPlacementName()
    {
        return _placementName;
    }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static event Action onInterstitialAdClosedEvent;

    static IronSourceEvents()
    {
        Host.Reset += Clear;
    }

    // Host side: the offerwall credits the player.
    public static void CreditOfferwall(int credits)
    {
        Console.WriteLine("[IronSource] onOfferwallAdCreditedEvent credits " + credits);
        var data = new Dictionary<string, object> { { "credits", credits.ToString() } };
        Host.Guard("IronSourceEvents.onOfferwallAdCreditedEvent", () => onOfferwallAdCreditedEvent?.Invoke(data));
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        Host.Guard("IronSourceEvents.onRewardedVideoAdRewardedEvent", () => onRewardedVideoAdRewardedEvent?.Invoke(placement));
    }

    internal static void RaiseRewardedClosed()
    {
        Host.Guard("IronSourceEvents.onRewardedVideoAdClosedEvent", () => onRewardedVideoAdClosedEvent?.Invoke());
    }

    internal static void RaiseInterstitialClosed()
    {
        Host.Guard("IronSourceEvents.onInterstitialAdClosedEvent", () => onInterstitialAdClosedEvent?.Invoke());
    }

    private static void Clear()
    {
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onOfferwallAdCreditedEvent = null;
        onInterstitialAdClosedEvent = null;
    }
}
