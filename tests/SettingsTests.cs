/*
 * Tests cover the settings menu: music and haptics staying off or on across Relaunch, the privacy
 * button and GDPR screen by region, leaderboard and purchase-restore buttons, and the region check
 * behind the privacy button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SettingsTests : SceneTest
{
    const string PrivacyButton = "Canvas/TitleScreen/ExpandableMenu/Settings/PrivacyButton";

    [Fact]
    public void MusicAndHapticsStayOffAcrossARelaunch()
    {
        Launch();
        ToTitle();
        Do("click SettingsController.ToggleMusic", "click SettingsScreenController.ButtonHaptic");
        // Turning music off pauses AudioListener, and the paused state survives the relaunch
        // below.
        Assert.True(AudioListener.pause);
        Relaunch();
        Assert.True(AudioListener.pause);
        Assert.False(SettingsController.Instance.Music);
        Assert.False(SettingsController.Instance.Vibration);
        // Toggling both back on is also kept across a relaunch.
        Do("click SettingsController.ToggleMusic", "click SettingsScreenController.ButtonHaptic");
        Relaunch();
        Assert.False(AudioListener.pause);
        Assert.True(SettingsController.Instance.Vibration);
        NoScriptThrew();
    }

    [Fact]
    public void PrivacyButtonShowsInGdprRegionsAndOpensTheGdprScreen()
    {
        // The region is set before Launch. The second case ends the scene first, so the button's
        // visibility is decided at launch.
        PreciseLocale.Region = "FR";
        Launch();
        ToTitle();
        Assert.True(Find(PrivacyButton).activeSelf);
        Assert.False(Shown("TitleScreen/ExpandableMenu/Settings/GDPRScreen"));
        Do("click SettingsScreenController.ButtonPrivacy");
        Assert.True(Shown("TitleScreen/ExpandableMenu/Settings/GDPRScreen"));
        Host.EndScene();
        PreciseLocale.Region = "US";
        Launch();
        ToTitle();
        Assert.False(Find(PrivacyButton).activeSelf);
        NoScriptThrew();
    }

    [Fact]
    public void LeaderboardOpensAndAnUnpaidRestoreLeavesAdsOn()
    {
        Launch();
        ToTitle();
        // Restoring with nothing bought shows no processing screen and leaves ads enabled.
        Do("click SettingsScreenController.ButtonLeaderboard", "click SettingsScreenController.ButtonRestoreIAP");
        Assert.Equal(1, Social.LeaderboardShown);
        Assert.Contains("RestoreTransactions", StoreStandIn.Calls);
        Assert.False(Shown("ProcessingScreen"));
        Assert.True(SettingsController.Instance.Ads);
        Do("pause", "resume");
        // Even with ads enabled, this resume shows no interstitial.
        Assert.DoesNotContain("showInterstitial", IronSource.Calls);
        NoScriptThrew();
    }

    [Fact]
    public void CountryListHoldsTheGdprRegionsOnly()
    {
        // Lower case and surrounding spaces still match, as "de" and " SE " show.
        foreach (var region in new[] { "DE", "FR", "PL", "GR", "NO", "IS", "LI", "GB", "CH", "de", " SE " })
        {
            Assert.True(SimpleLocalization.IsInCountryList(region), region);
        }
        // An empty string and null are rejected along with regions outside the list.
        foreach (var region in new[] { "US", "TR", "RU", "UA", "BR", "", null })
        {
            Assert.False(SimpleLocalization.IsInCountryList(region), region ?? "null");
        }
    }
}
