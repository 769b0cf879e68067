using UnityEngine;
using Xunit;

public class LaunchTests : SceneTest
{
    [Fact]
    public void TitleShowsCurrencyLevelAndPricesOnceTheSplashCloses()
    {
        Launch();
        Assert.False(Find("Canvas/TitleScreen/FakeSplash").activeSelf);
        Assert.True(Shown("DailyRewardScreen"));
        ToTitle();
        Assert.True(Shown("TitleScreen"));
        Assert.Equal("$100", Text("Canvas/TitleScreen/Currency"));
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
