using UnityEngine;
using Xunit;

public class LaunchTests : SceneTest
{
    [Fact]
    public void TitleShowsCurrencyLevelAndPricesOnceTheSplashCloses()
    {
        Launch();
        Assert.False(Find("Canvas/TitleScreen/FakeSplash").activeSelf);
        ToTitle();
        Assert.True(Shown("TitleScreen"));
        Assert.Equal("$100", Text("Canvas/TitleScreen/Currency"));
        Assert.Equal("LVL: 1", Text("Canvas/TitleScreen/Level"));
        Assert.Equal("$50", Text("Canvas/TitleScreen/UpgradePanel/SpeedPrice"));
        NoScriptThrew();
    }
}
