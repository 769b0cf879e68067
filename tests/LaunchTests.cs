using UnityEngine;
using Xunit;

public class LaunchTests : SceneTest
{
    [Fact]
    public void TitleShowsCurrencyLevelAndPricesOnceTheSplashCloses()
    {
        // Kept up as the static interstitial, the splash waits for its close button.
        Launch("StaticInterstitial=true");
        Do("wait 2");
        Assert.True(Find("Canvas/TitleScreen/FakeSplash").activeSelf);
        Assert.False(Shown("DailyRewardScreen"));
        Do("click FakeSplashScreenController.ButtonClose", "wait 0.5");
        Assert.True(Shown("DailyRewardScreen"));

        Relaunch();
        Assert.False(Find("Canvas/TitleScreen/FakeSplash").activeSelf);
        Assert.True(Shown("DailyRewardScreen"));
        ToTitle();
        Assert.True(Shown("TitleScreen"));
        Assert.Equal("$100", Text("Canvas/TitleScreen/Currency"));
        // The claimed coins flew up to the currency label.
        var coin = Find("Canvas/CurrencyEffect/Coin0").transform;
        Assert.Equal(Find("Canvas/TitleScreen/Currency").transform.position, coin.position);
        Assert.True(coin.position.y > 0);
        Assert.Equal("LVL: 1", Text("Canvas/TitleScreen/Level"));
        Assert.Equal("$50", Text("Canvas/TitleScreen/UpgradePanel/SpeedPrice"));
        NoScriptThrew();
    }

    [Fact]
    public void RemoteSettingsTurnOnLevelsMode()
    {
        Launch("LevelsMode=true", "StartWithLevelsMode=true");
        ToTitle();
        Assert.Equal(GameMode.Levels, GameController.Instance.Mode);
        Assert.True(Shown("TitleScreen/LevelsBox"));
        Assert.False(Shown("TitleScreen/LevelsModeButton"));
        Assert.True(Shown("TitleScreen/EndlessModeButton"));
        Assert.Equal("LEVEL 1", Text("Canvas/TitleScreen/LevelsBox/LevelDescription"));
        var label = Find("Canvas/TitleScreen/LevelComplete");
        Assert.False(label.activeSelf);

        // A finished race plays the level-complete label once the title opens, and only then.
        Do("click TitleScreenController.ButtonStart", "wait 1", "hold", "wait 12", "release", "click RaceEndScreenController.ButtonClaim", "wait 1",
            "click UnlockedPopUp.closePopUp", "wait 0.5");
        Assert.True(label.activeSelf);
        Assert.Equal((Vector3.one, "LEVEL COMPLETE"), (label.transform.localScale, Text("Canvas/TitleScreen/LevelComplete/LevelCompleteEffect")));
        Do("click TitleScreenController.ButtonStore", "wait 1", "click StoreScreenController.ButtonBack", "wait 0.5");
        Assert.True(Shown("TitleScreen"));
        Assert.Equal(Vector3.zero, label.transform.localScale);
        NoScriptThrew();
    }

    [Fact]
    public void LevelsModeNeedsBothRemoteSettings()
    {
        foreach (var remote in new[] { "LevelsMode=true", "StartWithLevelsMode=true" })
        {
            Relaunch(remote);
            ToTitle();
            Assert.Equal(GameMode.Endless, GameController.Instance.Mode);
            Assert.False(Shown("TitleScreen/LevelsBox"));
            Assert.True(Shown("TitleScreen/LevelsModeButton"));
        }
        NoScriptThrew();
    }
}
