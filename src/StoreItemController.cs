/*
 * Runs one store card: it shows an item's preview and action button and carries out whatever that
 * button stands for. Initialize builds the preview and chooses the button art from the saved
 * StoreItemData and the item's unlock rule. UpdateVisuals checks the same rule again later, and
 * ButtonUse turns a tap into a select, claim, rewarded ad, Instagram visit, purchase or challenge
 * description. A rewarded ad passes through three shared fields: ActionRewardedAd marks the
 * request, the reward event stores the placement, and the close event applies the reward. All
 * saved state is read from PersistenceEngine by Item.ID, so that entry must exist before
 * Initialize runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class StoreItemController : MonoBehaviour
{
    /// <summary>
    /// Null until Initialize assigns it, and every other method reads Item.ID, so Initialize must
    /// run first.
    /// </summary>
    [HideInInspector] public StoreItem Item;
    [Header("Visual components for the Store Item")]
    [SerializeField] Image _previewImage;
    [SerializeField] Image _actionImage;
    /// <summary>
    /// Kept inactive except during the short pulse that ExecuteRVReward plays after a rewarded ad.
    /// </summary>
    [SerializeField] Image _flashImage;
    /// <summary>
    /// Shows "watched/needed" for ad-unlock items and is cleared once the claim button is shown.
    /// </summary>
    [SerializeField] TextMeshProUGUI _achievementCounter;

    [Header("Action Images")]
    [SerializeField] Sprite _rewardedVideoImage;
    [SerializeField] Sprite _selectImage;
    [SerializeField] Sprite _instagramFollowImage;
    [SerializeField] Sprite _dailyRewardImage;
    [SerializeField] Sprite _purchaseImage;
    [SerializeField] Sprite _claimImage;
    [SerializeField] Sprite _unlockImage;

    [Header("Claim's Button Shine Effect")]
    [SerializeField] ShineAcross _shineEffect;

    public delegate void StoreItemEvent();
    /// <summary>
    /// Static, so one subscriber hears the selections made on every card.
    /// </summary>
    public static event StoreItemEvent OnSelect;
    public delegate void StoreItemAudioEvent(AudioClip clip);
    /// <summary>
    /// Raised with this card's _rvWatchedClip half a second after an ad reward has been counted.
    /// </summary>
    public static event StoreItemAudioEvent OnRVWatched;

    [Header("SFX")]
    [SerializeField] AudioClip _rvWatchedClip;

    /// <summary>
    /// The first MeshRenderer found in the instantiated preview. It stays null when the item has no
    /// prefab, and ActionClaim scales and tints it without checking for null.
    /// </summary>
    MeshRenderer _previewPrefabMesh;
    SkinnedMeshRenderer _previewPrefabMesh2;

    /// <summary>
    /// Only this card sets _calledForRV, so among all the enabled cards receiving the same ad
    /// events, only the one that asked for the video reacts.
    /// </summary>
    bool _calledForRV = false;
    bool _gotRewardFromAd = false;
    IronSourcePlacement _currentPlacement;

    private void OnEnable()
    {
        // The ad handlers are attached only while the card is enabled, so an ad that ends while
        // the card is disabled is not counted.
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;

        // The Instagram handler is added only by ActionInstagram, so a visit reported after the
        // card has been disabled and enabled again is ignored until the button is tapped again.
        SocialAccountsController.OnAccountVisited -= AccountVisited;
    }

    /// <summary>
    /// Ignored unless this card asked for the video. Clearing the request means a second reward
    /// event for the same request is dropped, and the placement is kept for the close handler to
    /// check.
    /// </summary>
    private void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForRV == true)
        {
            _gotRewardFromAd = true;
            _calledForRV = false;
            _currentPlacement = placement;
        }
    }

    /// <summary>
    /// The reward is applied on close rather than on the reward event, and only for the shop-unlock
    /// placement. A reward from another placement is dropped, although the flag is still reset.
    /// The close also ends this card's request, so a video closed before its reward leaves none.
    /// </summary>
    void OnRewardedVideoClosed()
    {
        _calledForRV = false;
        if (_gotRewardFromAd)
        {
            _gotRewardFromAd = false;
            if (_currentPlacement.getPlacementName() == MonoSingleton<IronSourceController>.Instance.RVPlacementShopItemUnlock)
            {
                ExecuteRVReward();
            }
        }
    }

    /// <summary>
    /// The counter is saved immediately, but the display follows later. At 0.5 s the audio event
    /// fires, then the flash fades in for 0.15 s and out for 0.15 s, and only after that is the
    /// saved counter read back.
    /// </summary>
    void ExecuteRVReward()
    {
        MonoSingleton<PersistenceEngine>.Instance.StoreItemAddRVCounter(Item.ID);

        DOVirtual.DelayedCall(0.5f, () =>
        {
            if (OnRVWatched != null)
                OnRVWatched(_rvWatchedClip);
        }).OnComplete(() =>
        {
            _flashImage.gameObject.SetActive(true);
            // The starting colour is captured so the flash returns to the alpha set on the image
            // rather than to zero.
            Color originalColor = _flashImage.color;
            Color opaqueColor = originalColor;
            // Alpha 1 makes the flash fully opaque. Each half of the pulse takes 0.15 s of the
            // 0.3 s total.
            opaqueColor.a = 1;
            float flashDuration = 0.3f;

            _flashImage.DOColor(opaqueColor, flashDuration / 2).OnComplete(() =>
            {
                _flashImage.DOColor(originalColor, flashDuration / 2).OnComplete(() =>
                {
                    _flashImage.gameObject.SetActive(false);

                    StoreItemData _data = MonoSingleton<PersistenceEngine>.Instance.StoreItems[Item.ID];
                    // With RVNeeded 3, a counter that has just reached 2 shows "2/3", and one that
                    // reaches 3 switches the card to the claim button instead.
                    if (_data.RVCounter >= Item.RVNeeded)
                    {
                        EnableClaimButton();
                    }
                    else
                    {
                        _achievementCounter.text = _data.RVCounter.ToString() + "/" + Item.RVNeeded;
                    }
                });
            });
        });
    }

    void ActionSelect()
    {
        // Riders and bikes are saved in separate slots, so choosing a bike keeps the chosen rider;
        // other item types are saved in neither.
        if (Item.ItemType == StoreItem.Type.Rider)
        {
            MonoSingleton<PersistenceEngine>.Instance.ChosenRider = Item.Name;
        }
        else if (Item.ItemType == StoreItem.Type.Bike)
        {
            MonoSingleton<PersistenceEngine>.Instance.ChosenItem = Item.Name;
        }

        // Raised after the choice is saved, so a listener that reads ChosenRider or ChosenItem
        // sees the new value.
        if (OnSelect != null)
            OnSelect();

        MonoSingleton<CanvasController>.Instance.TransitionToTitleScreen();
    }

    void ActionPurchase()
    {
        // ButtonUse sends every unlock type it does not handle itself to this method, so this
        // guard limits purchases to Currency items.
        if (Item.UnlockBy != StoreItem.Unlock.Currency)
            return;

        int _requiredCurrency = Item.CurrencyAmount;

        // If there is not enough currency, nothing changes and no message is shown. With 500
        // currency and a price of 300, 200 is left and the item is unlocked.
        if (MonoSingleton<PersistenceEngine>.Instance.Currency >= _requiredCurrency)
        {
            MonoSingleton<PersistenceEngine>.Instance.Currency -= _requiredCurrency;
            MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
            MonoSingleton<AnalyticsEvents>.Instance.UnlockEvent(Item.Name);
            UpdateVisuals();
        }
    }

    /// <summary>
    /// The flag is set before the ad is shown so the reward event can be matched to this card. When
    /// no video is available the flag stays false and a window is shown instead.
    /// </summary>
    void ActionRewardedAd()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            _calledForRV = true;
            MonoSingleton<IronSourceController>.Instance.ShowUnlockItemRewardedAd();
        }
        else
        {
            MonoSingleton<CanvasController>.Instance.ShowNoRVWindow();
        }
    }

    void ActionInstagram()
    {
        // Removed before it is added, so repeated taps keep one subscription.
        SocialAccountsController.OnAccountVisited -= AccountVisited;
        SocialAccountsController.OnAccountVisited += AccountVisited;
        MonoSingleton<SocialAccountsController>.Instance.OpenInstagram(string.Empty);

    }

    /// <summary>
    /// Unlocks the item in persistence before the animation starts, so the UpdateVisuals call at
    /// the end finds it unlocked and shows the select button.
    /// </summary>
    void ActionClaim()
    {
        _shineEffect.enabled = false;
        _shineEffect.ShineImage.SetActive(false);
        _shineEffect.FlashImage.SetActive(false);
        MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);

        Vector3 _originalScale = _previewPrefabMesh.transform.localScale;
        Vector3 _targetScale;

        // Wins items pulse larger and all others pulse smaller: a mesh at scale 1 goes to 1.3 or
        // 0.6 over 0.3 s, then back to 1 over 0.2 s.
        if (Item.UnlockBy == StoreItem.Unlock.Wins)
        {
            _targetScale = _originalScale * 1.3f;
        }
        else
        {
            _targetScale = _originalScale * 0.6f;
        }

        var s = DOTween.Sequence();

        s.Append(_previewPrefabMesh.transform.DOScale(_targetScale, 0.3f).SetEase(Ease.InOutBack));
        s.Append(_previewPrefabMesh.transform.DOScale(_originalScale, 0.2f));
        // Join runs the fade to white alongside the return to the original scale, so both take the
        // same 0.2 s.
        s.Join(_previewPrefabMesh.material.DOColor(Color.white, 0.2f));

        s.OnComplete(() =>
        {
            UpdateVisuals();
        });
    }

    /// <summary>
    /// Every card that has subscribed gets this call, but only a locked card whose item unlocks by
    /// Instagram changes. It records the item on CanvasController before unlocking it.
    /// </summary>
    void AccountVisited(SocialAccount account)
    {
        if (account == SocialAccount.Instagram)
        {
            if (Item.UnlockBy == StoreItem.Unlock.Instagram)
            {
                MonoSingleton<CanvasController>.Instance.Item = Item;
                MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                MonoSingleton<AnalyticsEvents>.Instance.UnlockEvent(Item.Name);
                UpdateVisuals();
            }
        }
    }

    /// <summary>
    /// Changes only visuals and the notification; it does not unlock anything. Callers that want
    /// the item unlocked also call StoreItemUnlock.
    /// </summary>
    void EnableClaimButton()
    {
        _actionImage.sprite = _claimImage;
        _shineEffect.enabled = true;
        _shineEffect.ShineImage.SetActive(true);
        _shineEffect.FlashImage.SetActive(true);
        _achievementCounter.text = string.Empty;
        MonoSingleton<CanvasController>.Instance.TurnOnNotif();
    }

    public void Initialize(StoreItem item)
    {
        Item = item;
        // Throws if the ID has no saved entry, which StoreController.ProcessStoreItems adds before
        // creating the card.
        StoreItemData _data = MonoSingleton<PersistenceEngine>.Instance.StoreItems[Item.ID];
        if (Item.Prefab != null)
        {
            _previewImage.enabled = false;
            GameObject preview = Instantiate(Item.Prefab);
            // Layer 5 is Unity's built-in UI layer. Only the preview root and its direct children
            // are moved to it; deeper descendants keep their own layers.
            preview.layer = 5;
            foreach (Transform child in preview.transform)
            {
                child.gameObject.layer = 5;
            }
            preview.transform.SetParent(transform, false);
            _previewPrefabMesh = preview.GetComponentInChildren<MeshRenderer>();
            // Riders and bikes are scaled by the same factor, while other item types keep the
            // prefab's scale.
            if (Item.ItemType == StoreItem.Type.Rider)
            {
                preview.transform.localScale = preview.transform.localScale * 36.1468f;
            }
            else if (Item.ItemType == StoreItem.Type.Bike)
            {
                preview.transform.localScale = preview.transform.localScale * 36.1468f;
            }

            // Riders are placed above the centre and every other type below it, all at the same
            // depth.
            if (Item.ItemType == StoreItem.Type.Rider)
                preview.transform.localPosition = new Vector3(-2, 20f, -200f);
            else
                preview.transform.localPosition = new Vector3(-2, -20f, -200f);
            // Adds a Rotator to the preview, set to turn it about its y axis.
            Rotator _rotator = preview.AddComponent<Rotator>();
            _rotator.SelectedAxis = Rotator.Axis.y;
            _rotator.Rotate = true;
        }
        else
        {
            _previewImage.sprite = Item.Sprite;
        }

        // An unlocked item always gets the select button, whatever its unlock rule.
        if (!_data.Locked)
        {
            _actionImage.sprite = _selectImage;
        }
        else
        {
            if (Item.UnlockBy == StoreItem.Unlock.RewardedAds)
            {
                _actionImage.sprite = _rewardedVideoImage;
                _achievementCounter.gameObject.SetActive(true);

                if (_data.RVCounter >= item.RVNeeded)
                {
                    EnableClaimButton();
                }
                else
                {
                    _achievementCounter.text = _data.RVCounter.ToString() + "/" + item.RVNeeded;
                }
            }
            else
            {
                if (Item.UnlockBy == StoreItem.Unlock.Instagram)
                {
                    _actionImage.sprite = _instagramFollowImage;
                }
                else if (Item.UnlockBy == StoreItem.Unlock.DailyReward)
                {
                    _actionImage.sprite = _dailyRewardImage;
                }
                else if (item.UnlockBy == StoreItem.Unlock.Flips)
                {
                    // For Flips, Score and Unlocks, a met goal both shows the claim button and
                    // unlocks the item at once. The lifetime goals below only show the button and
                    // leave the item locked.
                    if (MonoSingleton<Challenges>.Instance.flips >= Item.Flips)
                    {
                        EnableClaimButton();
                        MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.OverallFlips)
                {
                    if (MonoSingleton<PersistenceEngine>.Instance.OverallFlips >= Item.OverallFlips)
                    {
                        EnableClaimButton();
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.Score)
                {
                    if (MonoSingleton<Challenges>.Instance.score >= Item.Score)
                    {
                        EnableClaimButton();
                        MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.OverallScore)
                {
                    if (MonoSingleton<PersistenceEngine>.Instance.OverallScore >= Item.OverallScore)
                    {
                        EnableClaimButton();
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.Wins)
                {
                    if (MonoSingleton<PersistenceEngine>.Instance.OverallWins >= Item.Wins)
                    {
                        EnableClaimButton();
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.Crashes)
                {
                    if (MonoSingleton<PersistenceEngine>.Instance.OverallCrash >= Item.Crashes)
                    {
                        EnableClaimButton();
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.Unlocks)
                {
                    if (MonoSingleton<Challenges>.Instance.overallUnlocks >= Item.Unlocks)
                    {
                        EnableClaimButton();
                        MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    }
                    else
                    {
                        _actionImage.sprite = _unlockImage;
                    }
                }
                else if (item.UnlockBy == StoreItem.Unlock.Level)
                {
                    // An unmet level goal sets no sprite, so the action image keeps whatever
                    // sprite the card prefab has.
                    if (MonoSingleton<PersistenceEngine>.Instance.Level >= Item.Level)
                    {
                        EnableClaimButton();
                    }
                }
                else
                {
                    // Currency items and any other unlock rule not listed above get the unlock
                    // sprite.
                    _actionImage.sprite = _unlockImage;
                }
            }
        }
    }

    /// <summary>
    /// Called by StoreController when a tab is opened and by the purchase, claim and Instagram
    /// paths. Instagram, DailyReward and Currency items that are still locked are left as they are.
    /// </summary>
    public void UpdateVisuals()
    {
        StoreItemData _data = MonoSingleton<PersistenceEngine>.Instance.StoreItems[Item.ID];
        if (!_data.Locked)
        {
            _achievementCounter.gameObject.SetActive(false);
            _actionImage.sprite = _selectImage;

            // Resets the tint that the claim animation fades toward, and any other tint, on items
            // shown as a 3D preview.
            if (Item.Prefab != null && _previewPrefabMesh != null)
            {
                _previewPrefabMesh.material.color = Color.white;
            }
        }
        else
        {
            if (Item.UnlockBy == StoreItem.Unlock.RewardedAds)
            {
                // Ad items are not unlocked here; that happens in ActionClaim when the claim
                // button is tapped.
                if (_data.RVCounter >= Item.RVNeeded)
                {
                    EnableClaimButton();
                }
                else
                {
                    _achievementCounter.text = _data.RVCounter.ToString() + "/" + Item.RVNeeded;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Flips)
            {
                // For every goal-based rule in this method, a met goal shows the claim button,
                // records the item and a new-prize flag on CanvasController, and unlocks it. The
                // next refresh then shows the select button.
                if (MonoSingleton<Challenges>.Instance.flips >= Item.Flips)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.OverallFlips)
            {
                if (MonoSingleton<PersistenceEngine>.Instance.OverallFlips >= Item.OverallFlips)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Wins)
            {
                if (MonoSingleton<PersistenceEngine>.Instance.OverallWins >= Item.Wins)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Score)
            {
                if (MonoSingleton<Challenges>.Instance.score >= Item.Score)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.OverallScore)
            {
                if (MonoSingleton<PersistenceEngine>.Instance.OverallScore >= Item.OverallScore)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Crashes)
            {
                if (MonoSingleton<PersistenceEngine>.Instance.OverallCrash >= Item.Crashes)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Unlocks)
            {
                if (MonoSingleton<Challenges>.Instance.overallUnlocks >= Item.Unlocks)
                {
                    EnableClaimButton();
                    MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Level)
            {
                if (MonoSingleton<PersistenceEngine>.Instance.Level >= Item.Level)
                {
                    EnableClaimButton(); MonoSingleton<CanvasController>.Instance.Item = Item;
                    MonoSingleton<PersistenceEngine>.Instance.StoreItemUnlock(Item.ID);
                    MonoSingleton<CanvasController>.Instance.newPrize = true;
                }
                else
                {
                    _actionImage.sprite = _unlockImage;
                }
            }
        }
    }

    /// <summary>
    /// Reads the saved state on each tap, so the action matches the latest lock state and ad count
    /// rather than what the card last displayed.
    /// </summary>
    public void ButtonUse()
    {
        StoreItemData _data = MonoSingleton<PersistenceEngine>.Instance.StoreItems[Item.ID];

        if (!_data.Locked)
        {
            ActionSelect();
        }
        else
        {
            if (Item.UnlockBy == StoreItem.Unlock.RewardedAds)
            {
                if (_data.RVCounter >= Item.RVNeeded)
                {
                    ActionClaim();
                }
                else
                {
                    ActionRewardedAd();
                }
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Instagram)
            {
                ActionInstagram();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.DailyReward)
            {
                // Tapping a daily-reward item does nothing.
                return;
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Level)
            {
                // Each challenge branch gives ChallengesText the item and its prefab, a goal line
                // and a progress line, then calls updateText. With Level 10 and 4 races finished,
                // it shows "10 Races finished" and "4/10".
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.Level + " Races finished";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = MonoSingleton<PersistenceEngine>.Instance.Level.ToString() + "/" + Item.Level;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Wins)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.Wins + " lifetime Wins";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = MonoSingleton<PersistenceEngine>.Instance.OverallWins.ToString() + "/" + Item.Wins;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.OverallFlips)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.OverallFlips + " lifetime flips";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = MonoSingleton<PersistenceEngine>.Instance.OverallFlips.ToString() + "/" + Item.OverallFlips;
                MonoSingleton<ChallengesText>.Instance.updateText();

            }
            else if (Item.UnlockBy == StoreItem.Unlock.Flips)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.Flips + " flips in one race";
                // Per-race goals have no lasting counter to show, so the progress line is left
                // empty.
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = string.Empty;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.OverallScore)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = "$" + Item.OverallScore + " lifetime earnings";
                // Both the current and target earnings get a dollar sign: 250 earned toward 1000
                // shows "$250/$1000".
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = "$" + MonoSingleton<PersistenceEngine>.Instance.OverallScore + "/$" + Item.OverallScore;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Score)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = "earn $" + Item.Score + " in one race";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = string.Empty;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Crashes)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.Crashes + " crashes total";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = MonoSingleton<PersistenceEngine>.Instance.OverallCrash + "/" + Item.Crashes;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else if (Item.UnlockBy == StoreItem.Unlock.Unlocks)
            {
                MonoSingleton<ChallengesText>.Instance.currentSpawn = Item.Prefab;
                MonoSingleton<ChallengesText>.Instance.currentItem = Item;

                MonoSingleton<ChallengesText>.Instance.taskText.text = Item.Unlocks + " total unlocks";
                MonoSingleton<ChallengesText>.Instance.UnlockText.text = MonoSingleton<Challenges>.Instance.overallUnlocks + "/" + Item.Unlocks;
                MonoSingleton<ChallengesText>.Instance.updateText();
            }
            else
            {
                // Every other unlock rule ends up here, and ActionPurchase acts only for Currency
                // items.
                ActionPurchase();
            }
        }
    }
}
