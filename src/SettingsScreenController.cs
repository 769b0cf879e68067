/*
 * Settings menu that hides the privacy button for regions outside the localization country list
 * and passes restore-purchases, leaderboard, haptic and privacy button presses on to singleton
 * controllers. The region check runs once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsScreenController : MonoBehaviour
{
    [SerializeField]
    private Button _toggleMusicButton;
    [SerializeField]
    private Button _toggleHapticButton;
    [SerializeField]
    private Sprite _hapticOnSprite;
    [SerializeField]
    private Sprite _hapticOffSprite;
    [SerializeField]
    private GameObject _privacyButton;
    [SerializeField]
    private GDPRScreenController _privacyController;

    private void Awake()
    {
        //Check if the user's region is in the European Union or another territory subject to GDPR.
        string region = PreciseLocale.GetRegion();

        if (!SimpleLocalization.IsInCountryList(region))
        {
            _privacyButton.SetActive(false);
        }
    }

    public void ButtonRestoreIAP()
    {
        // Sets the ads controller's OverrideFocusInterstitial flag before starting the restore.
        MonoSingleton<AdsController>.Instance.OverrideFocusInterstitial = true;
        MonoSingleton<IAPController>.Instance.RestorePurchases();
    }

    public void ButtonLeaderboard()
    {
        MonoSingleton<GameServicesController>.Instance.ShowLeaderboard();
    }

    public void ButtonHaptic()
    {
        MonoSingleton<SettingsController>.Instance.ToggleVibration();
    }

    public void ButtonPrivacy()
    {
        _privacyController.EngageGDPRQuiz();
    }
}
