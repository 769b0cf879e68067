/// <summary>
/// Shows ironSource rewarded videos at named placements; the screen that asked pays the reward
/// when it hears the placement back. Every rewarded video watched is counted.
/// </summary>
public class IronSourceController : MonoSingleton<IronSourceController>
{
    /// <summary>
    /// These are placement names handed to the SDK. As public fields, values set in the scene
    /// replace these defaults.
    /// </summary>
    public string RVPlacementContinue = "Continue";
    public string RVPlacementDailyReward = "DailyReward";
    public string RVPlacementPlus100Shop = "Plus100Shop";
    public string RVPlacementPlus100Title = "Plus100Title";
    public string RVPlacementShopItemUnlock = "ShopItemUnlock";

    private void OnEnable()
    {
        // Pairing the subscription with OnDisable stops counting while the controller is disabled
        // and keeps the handler from being added twice.
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoRewarded;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoRewarded;
    }

    /// <summary>
    /// Runs alike for every rewarded placement. The placement is ignored and the count goes to
    /// PersistenceEngine, whose setter raises OnRewardedVideoView.
    /// </summary>
    private void RewardedVideoRewarded(IronSourcePlacement placement)
    {
        MonoSingleton<PersistenceEngine>.Instance.RewardedVideosCompleted += 1;
    }

    private void ShowRewardedVideo(string placement)
    {
        // The call only starts the video. Any reward comes back later through the rewarded event
        // handled above.
        IronSource.Agent.showRewardedVideo(placement);
    }

    public void ShowContinueRewardedAd()
    {
        ShowRewardedVideo(RVPlacementContinue);
    }

    public void ShowDailyRewardRewardedAd()
    {
        ShowRewardedVideo(RVPlacementDailyReward);
    }

    public void ShowShopPlus100RewardedAd()
    {
        ShowRewardedVideo(RVPlacementPlus100Shop);
    }

    public void ShowTitlePlus100RewardedAd()
    {
        ShowRewardedVideo(RVPlacementPlus100Title);
    }

    public void ShowUnlockItemRewardedAd()
    {
        ShowRewardedVideo(RVPlacementShopItemUnlock);
    }

    public void ShowOfferwall()
    {
        // The offerwall goes straight to the SDK and isn't counted by RewardedVideoRewarded.
        IronSource.Agent.showOfferwall();
    }
}
