/*
 * Tests cover the four title-screen upgrades: 1 Speed, 2 Boost, 3 Flip (stored as Save.Tricks) and
 * 4 Offline. They check price, value and level labels, the CanBuy badges, buy-button colours, and
 * UpgradeManager's prices, effects and purchase rules.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : SceneTest
{
    const string Panel = "Canvas/TitleScreen/UpgradePanel/";

    /// <summary>
    /// The price, value and level labels of one upgrade row, in that order.
    /// </summary>
    static string[] Stat(string name) => new[] { "Price", "Value", "Level" }.Select(s => Text(Panel + name + s)).ToArray();

    /// <summary>
    /// Active flags of the four CanBuy badges, in upgrade order.
    /// </summary>
    static bool[] Badges() => Enumerable.Range(0, 4).Select(i => Find(Panel + "CanBuy" + i).activeSelf).ToArray();

    static Color Button(int i) => Find(Panel + "BuyButton" + i).GetComponent<Image>().color;

    [Fact]
    public void EachUpgradeIsBoughtWithEnoughCurrencyAndRefusedWithout()
    {
        Launch();
        ToTitle();
        Assert.Equal(new[] { true, true, true, true }, Badges());
        // The starting 100 coins buy one level each of Speed and Boost at 50, leaving $0. Each
        // next level then costs 65.
        Do("click UpgradeManager.Upgrade 1", "click UpgradeManager.Upgrade 2", "wait 0.1");
        Assert.Equal("$0", Text("Canvas/TitleScreen/Currency"));
        Assert.Equal(new[] { "$65", "+ 2.02 mph", "LVL 2" }, Stat("Speed"));
        Assert.Equal(new[] { "$65", "1.1%", "LVL 2" }, Stat("Boost"));
        Assert.Equal(new[] { false, false, false, false }, Badges());
        Assert.Equal(Color.gray, Button(2));

        Do("click UpgradeManager.Upgrade 3", "wait 0.1");
        // With $0, the Flip purchase is refused and Tricks stays 0.
        Assert.Equal(0, Save.Tricks);
        Assert.Equal(new[] { "$50", "$2", "LVL 1" }, Stat("Flip"));

        Save.Currency = 50;
        Do("wait 0.1");
        // At 50 coins only Flip and Offline, still priced 50, can be bought. Their buttons turn
        // gold, while the 65-priced ones stay gray.
        Assert.Equal(new[] { false, false, true, true }, Badges());
        Assert.Equal(Color.gray, Button(0));
        Assert.Equal(new Color(1f, 0.84f, 0f), Button(2));
        Do("click UpgradeManager.Upgrade 3", "click UpgradeManager.Upgrade 4", "wait 0.1");
        Assert.Equal(new[] { "$65", "$4", "LVL 2" }, Stat("Flip"));
        Assert.Equal(new[] { "$50", "$2 P/H", "LVL 1" }, Stat("Offline"));
        Save.Currency = 50;
        Do("click UpgradeManager.Upgrade 4", "wait 0.1");
        Assert.Equal(new[] { "$65", "$4 P/H", "LVL 2" }, Stat("Offline"));
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { Save.Speed, Save.Boost, Save.Tricks, Save.Offline, Save.Currency });
        NoScriptThrew();
    }

    [Fact]
    public void PricesEffectsAndWhatAPurchaseResets()
    {
        Launch();
        var upgrades = UpgradeManager.Instance;
        // Level 0 costs 50. For the other listed levels the price is 65 times the level.
        Assert.Equal(new[] { 50, 65, 130, 195, 650 }, new[] { 0, 1, 2, 3, 10 }.Select(upgrades.CheckPrice));
        Assert.Equal(new[] { 2, 2.1, 0.1, 0.15, 0 },
            new[] { (0, 0), (5, 0), (0, 1), (5, 1), (5, 2) }.Select(p => System.Math.Round(upgrades.CheckCurrentUpgrade(p.Item1, p.Item2), 4)));
        Save.Tricks = 3;
        Save.Offline = 1;
        upgrades.CheckUpgradesInfo();
        // Three Tricks levels give 8 and a next cost of 195. One Offline level gives 4 and costs
        // 65.
        Assert.Equal((8, 4, 195, 65), (upgrades.CurrTricks, upgrades.CurrOfflines, upgrades.CurrTricksCost, upgrades.CurrOfflinesCost));

        Save.RacesWithoutUpgradingBike = 4;
        Save.Currency = 194;
        upgrades.Upgrade(3);
        // 194 is one short of the 195 price, so nothing changes.
        Assert.Equal((194, 3), (Save.Currency, Save.Tricks));
        Save.Currency = 195;
        upgrades.Upgrade(3);
        upgrades.Upgrade(9);
        // The Tricks purchase spends all 195. Upgrade(9) then changes none of the checked values,
        // and the races-without-upgrade count stays 4.
        Assert.Equal((0, 4, 4), (Save.Currency, Save.Tricks, Save.RacesWithoutUpgradingBike));
        Save.Currency = 50;
        upgrades.Upgrade(2);
        // A Boost purchase resets RacesWithoutUpgradingBike to 0, while the Tricks purchase above
        // did not.
        Assert.Equal((0, 1, 0), (Save.Currency, Save.Boost, Save.RacesWithoutUpgradingBike));
        NoScriptThrew();
    }
}
