/*
 * Store tests cover tab switching, buying with currency, unlocking by rewarded videos, following,
 * challenges, selecting items, prizes from races, free coins from videos and the offerwall, item
 * ordering and video-coin tiers. The helpers read store cards by child index in a tab's scroll
 * content. Field reads private card fields such as the action image and counter. The tests pair
 * scripted StoreItemController#n clicks with Card(tab, n).
 */
using System.Linq;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : SceneTest
{
    /// <summary>
    /// Card i of a tab is the i-th child of that tab's scroll content.
    /// </summary>
    static StoreItemController Card(string tab, int i) =>
        Find("Canvas/StoreScreen/" + tab + "Scroll/Content").transform.GetChild(i).GetComponent<StoreItemController>();

    /// <summary>
    /// The name of the sprite on the card's private action image, or null when it has none.
    /// </summary>
    static string Action(StoreItemController card) => ((Image)Field(card, "_actionImage")).sprite?.name;

    static string Counter(StoreItemController card) => ((TextMeshProUGUI)Field(card, "_achievementCounter")).text;

    /// <summary>
    /// Active flags of the three scroll views, in the order Bikes, Riders, Levels.
    /// </summary>
    static bool[] Tabs() => new[] { "Bikes", "Riders", "Levels" }.Select(t => Find("Canvas/StoreScreen/" + t + "Scroll").activeSelf).ToArray();

    static string Model() => GameScene.Player.GetComponent<PlayerController>().currentModel.name;

    [Fact]
    public void StoreTabsBuyWatchFollowChallengeAndSelect()
    {
        Launch();
        ToTitle();
        Save.Currency = 600;
        Do("click TitleScreenController.ButtonStore", "wait 1");
        Assert.True(Shown("StoreScreen"));
        Assert.Equal("$600", Text("Canvas/StoreScreen/Currency"));
        Do("click StoreController.UpdateStore2");
        Assert.Equal(new[] { false, true, false }, Tabs());
        Do("click StoreController.UpdateStore3");
        Assert.Equal(new[] { false, false, true }, Tabs());
        Do("click StoreController.UpdateStore");
        Assert.Equal(new[] { true, false, false }, Tabs());

        // Bike2 costs 500 here: 600 minus 500 leaves the $100 shown next.
        Do("click StoreItemController#1.ButtonUse");
        Assert.Equal(("Bike2", false, "selectImage"), (Card("Bikes", 1).Item.Name, Save.StoreItems["bike2"].Locked, Action(Card("Bikes", 1))));
        Assert.Equal("$100", Text("Canvas/StoreScreen/Currency"));
        Assert.Contains("Unlock:Bike2", GameAnalytics.DesignEvents);

        var video = Card("Bikes", 3);
        // Card 3 needs three rewarded videos. After the first, its counter reads 1/3.
        Do("click StoreItemController#3.ButtonUse", "wait 1");
        Assert.Equal("1/3", Counter(video));
        Do("click StoreItemController#3.ButtonUse", "wait 1", "click StoreItemController#3.ButtonUse", "wait 1");
        // After the third video the counter is empty and the card offers a claim, but the item is
        // still locked.
        Assert.Equal(("", "claimImage", true), (Counter(video), Action(video), Save.StoreItems["bike4"].Locked));
        Do("click StoreItemController#3.ButtonUse", "wait 1");
        // Only the fourth click, the claim, unlocks bike4. The three showRewardedVideo calls come
        // from the first three clicks.
        Assert.Equal(("selectImage", false), (Action(video), Save.StoreItems["bike4"].Locked));
        Assert.Equal(3, IronSource.Calls.Count(c => c == "showRewardedVideo:ShopItemUnlock"));

        // Card 4 is unlocked by following. Even with two clicks and a pause/resume, the Instagram
        // app URL opens first and Unlock:Bike5 is logged exactly once.
        Do("click StoreItemController#4.ButtonUse", "click StoreItemController#4.ButtonUse", "pause", "resume", "wait 1");
        Assert.Equal("instagram://user?username=tricks.game", Application.OpenedURLs[0]);
        Assert.Equal(("Bike5", false), (Card("Bikes", 4).Item.Name, Save.StoreItems["bike5"].Locked));
        Assert.Single(GameAnalytics.DesignEvents, "Unlock:Bike5");

        Do("click StoreItemController#8.ButtonUse");
        Assert.True(Shown("StoreScreen/ChallengePopUp"));
        // Card 8 opens the challenge pop-up with its task and progress, here 0 of 2 crashes.
        Assert.Equal(("2 crashes total", "0/2"), (Text("Canvas/StoreScreen/ChallengePopUp/Task"), Text("Canvas/StoreScreen/ChallengePopUp/Progress")));
        Do("click ChallengesText.closeText", "click StoreItemController#9.ButtonUse");
        // Card 9's pop-up spawns a clone of that card's prefab.
        Assert.Equal(Card("Bikes", 9).Item.Prefab.name + "(Clone)", ChallengesText.Instance.spawned.name);
        Do("click ChallengesText.closeText", "click StoreItemController#1.ButtonUse", "wait 1");
        Assert.True(Shown("TitleScreen"));
        // Selecting an owned bike returns to the title and swaps the rider's model to a clone of
        // it.
        Assert.Equal(("Bike2", "Bike2(Clone)"), (Save.ChosenItem, Model()));
        Do("click TitleScreenController.ButtonStore", "wait 1", "click StoreController.UpdateStore3", "click StoreItemController#0.ButtonUse", "wait 1");
        // Using the first Levels card leaves the chosen bike as it was.
        Assert.Equal(("Level1", "Bike2"), (Card("Levels", 0).Item.Name, Save.ChosenItem));
        NoScriptThrew();
    }

    [Fact]
    public void AFlipGoalMetInARaceGivesAPrizeToEquip()
    {
        Launch();
        ToTitle();
        // Holding through the race scores the "3 flips in one race" goal, which unlocks Bike7 as a
        // prize.
        Do("click TitleScreenController.ButtonStart", "wait 1", "hold", "wait 12", "click RaceEndScreenController.ButtonClaim", "wait 1");
        Assert.True(Shown("PrizeScreen"));
        Assert.Equal("3 flips in one race", Text("Canvas/PrizeScreen/UnlockText"));
        Assert.Equal(("Bike7", false), (CanvasController.Instance.Item.Name, Save.StoreItems["bike7"].Locked));
        Do("click UnlockedPopUp.changeToNew", "wait 1");
        Assert.True(Shown("TitleScreen"));
        Assert.False(CanvasController.Instance.newPrize);
        // changeToNew equips the prize and clears newPrize.
        Assert.Equal(("Bike7", "Bike7(Clone)"), (Save.ChosenItem, Model()));
        NoScriptThrew();
    }

    [Fact]
    public void FreeCoinsFromVideosAndTheOfferwall()
    {
        Launch();
        ToTitle();
        Save.Tricks = 20;
        Do("wait 0.1");
        // 20 tricks puts the video reward in the +$1000 tier. With the starting 100 coins, one
        // video gives 1100.
        Assert.Equal("+$1000", Text("Canvas/TitleScreen/PlusCoins"));
        Do("click TitleScreenController.ButtonPlus100RV", "wait 1");
        Assert.Equal((1100, "$1100"), (Save.Currency, Text("Canvas/TitleScreen/Currency")));
        // The offerwall credits exactly the amount it reports: 1100 plus 250 makes 1350.
        Do("offerwall 250", "wait 1");
        Assert.Equal((1350, "$1350"), (Save.Currency, Text("Canvas/TitleScreen/Currency")));

        Do("click TitleScreenController.ButtonStore", "wait 1");
        Assert.Equal(("+$1000", "$1350"), (Text("Canvas/StoreScreen/VideoAmount"), Text("Canvas/StoreScreen/Currency")));
        Do("click StoreScreenController.ButtonPlus100RV", "wait 1");
        Assert.Equal((2350, "$2350"), (Save.Currency, Text("Canvas/StoreScreen/Currency")));
        Do("offerwall 500", "wait 1");
        Assert.Equal((2850, "$2850"), (Save.Currency, Text("Canvas/StoreScreen/Currency")));
        Do("video off", "click StoreScreenController.ButtonPlus100RV", "wait 1");
        Assert.True(Shown("NoVideoWindow"));
        Assert.Equal(2850, Save.Currency);
        // With video off, the third click opens NoVideoWindow, adds nothing and makes no show
        // call. The two recorded calls carry different placements for title and shop.
        Assert.Equal(new[] { "showRewardedVideo:Plus100Title", "showRewardedVideo:Plus100Shop" }, IronSource.Calls.Where(c => c.StartsWith("showRewarded")));
        NoScriptThrew();
    }

    /// <summary>
    /// CurrencyAmount and Wins get the same number, so only the unlock kind decides which count the
    /// comparison uses.
    /// </summary>
    static StoreItem Item(StoreItem.Unlock by, int amount = 0)
    {
        var item = ScriptableObject.CreateInstance<StoreItem>();
        item.UnlockBy = by;
        item.CurrencyAmount = amount;
        item.Wins = amount;
        return item;
    }

    [Fact]
    public void ItemsSortNoneFirstCurrencyByPriceAndWinsByWins()
    {
        StoreItem none = Item(StoreItem.Unlock.None), cheap = Item(StoreItem.Unlock.Currency, 500), dear = Item(StoreItem.Unlock.Currency, 2000);
        StoreItem few = Item(StoreItem.Unlock.Wins, 3), many = Item(StoreItem.Unlock.Wins, 5);
        // The expected order is: None sorts before Currency, cheaper Currency before dearer, fewer
        // Wins before more, and Wins after Currency. Equal kinds with equal amounts compare as 0.
        Assert.Equal(new[] { -1, 1, -1, 1, 0, -1, 1, 1, 0 }, new[] { none.CompareTo(cheap), cheap.CompareTo(none), cheap.CompareTo(dear),
            dear.CompareTo(cheap), cheap.CompareTo(Item(StoreItem.Unlock.Currency, 500)), few.CompareTo(many), many.CompareTo(few),
            few.CompareTo(cheap), few.CompareTo(Item(StoreItem.Unlock.Wins, 3)) });
        // Another kind between the priced items keeps them in price order, and Wins items last.
        StoreItem video = Item(StoreItem.Unlock.RewardedAds);
        var items = new[] { many, dear, video, none, cheap };
        System.Array.Sort(items);
        Assert.Equal(new[] { none, cheap, dear, video, many }, items);
        Launch();
        // The store's Items list matches the first ten Bikes cards in order, and Bike1 comes
        // first.
        Assert.Equal(StoreController.Instance.Items.Select(i => i.Name), Enumerable.Range(0, 10).Select(i => Card("Bikes", i).Item.Name));
        Assert.Equal("Bike1", StoreController.Instance.Items[0].Name);
    }

    [Fact]
    public void CardsFollowTheirUnlockRuleAndOnlySomeSaveTheUnlock()
    {
        Launch();
        // Two crashes and level 5 meet some card goals, and rider3 gets two rewarded-video counts.
        // Relaunch rebuilds the store from these saved values.
        Save.OverallCrash = 2;
        Save.Level = 5;
        Save.StoreItemAddRVCounter("rider3");
        Save.StoreItemAddRVCounter("rider3");
        Relaunch();
        ToTitle();
        // The notice dot shows because some cards can now be claimed.
        Assert.True(Find("Canvas/TitleScreen/StoreNoticeDot").activeSelf);
        Assert.Equal(new[] { "selectImage", "unlockImage", "rewardedVideoImage", "instagramFollowImage", "dailyRewardImage", "unlockImage", "claimImage" },
            new[] { 0, 1, 3, 4, 5, 7, 8 }.Select(i => Action(Card("Bikes", i))));
        Assert.Equal(("claimImage", "claimImage"), (Action(Card("Riders", 2)), Action(Card("Riders", 7))));
        // Only a card that can be claimed shines.
        var (shine, still) = ((ShineAcross)Field(Card("Bikes", 8), "_shineEffect"), (ShineAcross)Field(Card("Bikes", 0), "_shineEffect"));
        Assert.Equal((true, true, false, false), (shine.enabled, shine.ShineImage.activeSelf, still.enabled, still.ShineImage.activeSelf));
        // Claimable cards such as bike9 and rider8 stay locked at this point.
        Assert.True(Save.StoreItems["bike9"].Locked && Save.StoreItems["rider8"].Locked);

        Challenges.Instance.score = 500;
        Card("Bikes", 7).Initialize(Card("Bikes", 7).Item);
        // Card 7 reaches its goal once the challenge score is 500. Re-initialising it both shows
        // the claim and saves bike8 as unlocked at once.
        Assert.Equal(("claimImage", false), (Action(Card("Bikes", 7)), Save.StoreItems["bike8"].Locked));

        StoreController.Instance.UpdateStore();
        StoreController.Instance.UpdateStore2();
        // Refreshing the Bikes and Riders tabs saves bike9 and rider8, yet rider3 stays locked
        // even though its card also offered a claim.
        Assert.Equal((false, false, true), (Save.StoreItems["bike9"].Locked, Save.StoreItems["rider8"].Locked, Save.StoreItems["rider3"].Locked));
        // The most recent unlock, Rider8, becomes the pending prize.
        Assert.Equal((true, "Rider8"), (CanvasController.Instance.newPrize, CanvasController.Instance.Item.Name));
        CanvasController.Instance.TransitionToPrizeScreen();
        Assert.Equal("5 races finished", Text("Canvas/PrizeScreen/UnlockText"));
        Do("click UnlockedPopUp.closePopUp", "wait 1");
        Assert.True(Shown("TitleScreen"));
        // Closing the pop-up clears the prize flag without equipping it; the chosen rider stays
        // Rider1.
        Assert.Equal((false, "Rider1"), (CanvasController.Instance.newPrize, Save.ChosenRider));
        NoScriptThrew();
    }

    [Fact]
    public void VideoCoinsFollowTheTricksTierOnTitleAndInStore()
    {
        Launch();
        ToTitle();
        // Pairs sit on both sides of each tier edge: below 20 tricks gives 100, 20–49 give 1000,
        // 50–99 give 2500, 100–149 give 5000, and 150 or more give 10000.
        var tiers = new[] { (19, 100), (20, 1000), (49, 1000), (50, 2500), (99, 2500), (100, 5000), (149, 5000), (150, 10000) };
        foreach (var (tricks, coins) in tiers)
        {
            Save.Tricks = tricks;
            int before = Save.Currency;
            Do("wait 0.1", "click TitleScreenController.ButtonPlus100RV");
            Assert.Equal(("+$" + coins, before + coins), (Text("Canvas/TitleScreen/PlusCoins"), Save.Currency));
        }
        Do("click TitleScreenController.ButtonStore", "wait 1");
        Assert.Equal("+$10000", Text("Canvas/StoreScreen/VideoAmount"));
        // In the store no wait precedes the click, and the label still shows the new tier
        // afterwards.
        foreach (var (tricks, coins) in tiers)
        {
            Save.Tricks = tricks;
            int before = Save.Currency;
            Do("click StoreScreenController.ButtonPlus100RV");
            Assert.Equal(("+$" + coins, before + coins), (Text("Canvas/StoreScreen/VideoAmount"), Save.Currency));
        }
        NoScriptThrew();
    }
}
