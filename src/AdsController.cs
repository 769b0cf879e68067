using UnityEngine;

/// <summary>
/// Shows an interstitial whenever the app gets focus back, unless ads were removed or the focus
/// was lost on purpose (a purchase or a visit to Instagram).
/// </summary>
public class AdsController : MonoSingleton<AdsController>
{
    /// <summary>
    /// Set before the game itself takes the focus away; the next focus only clears it.
    /// </summary>
    public bool OverrideFocusInterstitial;

    private void OnEnable()
    {
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialClosed;
    }

    private void OnDisable()
    {
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialClosed;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            return;
        }

        if (OverrideFocusInterstitial)
        {
            OverrideFocusInterstitial = false;
        }
        else if (MonoSingleton<SettingsController>.Instance.Ads)
        {
            ShowInterstitial();
        }
    }

    private void ShowInterstitial()
    {
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
        else
        {
            // None ready yet: ask for one, so the next focus can show it.
            IronSource.Agent.loadInterstitial();
        }
    }

    private void InterstitialClosed()
    {
        MonoSingleton<PersistenceEngine>.Instance.InterstitialsViews += 1;
    }
}
