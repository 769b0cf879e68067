using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : SceneTest
{
    [Fact]
    public void RemoveAdsIsUnpaidUntilTheStoreChargesThenAdsStayOff()
    {
        Launch();
        ToTitle();
        Do("click TitleScreenController.ButtonRemoveAds", "pause", "resume");
        Assert.Contains("InitiatePurchase:tricksremoveads", StoreStandIn.Calls);
        Assert.True(SettingsController.Instance.Ads);
        Assert.False(Shown("ProcessingScreen"));
        Assert.DoesNotContain("showInterstitial", IronSource.Calls);
        Assert.DoesNotContain(BaseTenjin.Events, e => e.StartsWith("Transaction"));

        StoreStandIn.MarkPaid("tricksremoveads");
        Do("click TitleScreenController.ButtonRemoveAds");
        Assert.False(SettingsController.Instance.Ads);
        Assert.Contains("Transaction:tricksremoveads:USD:1:1.99", BaseTenjin.Events);
        Relaunch();
        Assert.False(SettingsController.Instance.Ads);
        Do("pause", "resume");
        Assert.DoesNotContain("showInterstitial", IronSource.Calls);
        Assert.Equal(0, Save.InterstitialsViews);
        NoScriptThrew();
    }

    [Fact]
    public void FocusShowsACountedInterstitialOrLoadsOneWhenNoneIsReady()
    {
        Launch();
        ToTitle();
        Do("pause", "resume");
        Assert.Contains("showInterstitial", IronSource.Calls);
        Assert.Equal(1, Save.InterstitialsViews);
        IronSource.InterstitialReady = false;
        Do("pause", "resume");
        Assert.Contains("loadInterstitial", IronSource.Calls);
        Assert.Equal(1, Save.InterstitialsViews);
        Relaunch();
        Do("pause", "resume");
        Assert.Equal(2, Save.InterstitialsViews);
        NoScriptThrew();
    }
}
