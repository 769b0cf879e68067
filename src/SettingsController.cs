/*
 * Loads four on/off settings from PlayerPrefs at startup, each defaulting to on, and saves every
 * change at once. The music setting also pauses or resumes all audio through AudioListener.pause.
 * Purchase events turn ads off, and a loss clears the first-game flag.
 */
using UnityEngine;

//Keeps track of the game settings. If you want to implement and save new settings, just create a new bool
//and a set of methods, and the data will be saved automatically
public class SettingsController : MonoSingleton<SettingsController>
{
    private bool _music;
    private bool _ads;
    public bool _firstGame;
    private bool _vibration;


    #region getters and setters
    public bool Music
    {
        get { return _music; }
    }

    public bool Ads
    {
        get { return _ads; }
    }

    public bool FirstGame
    {
        get { return _firstGame; }
    }

    public bool Vibration
    {
        get { return _vibration; }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // A missing key reads as 1 (on), and any stored value other than 1 reads as off.
        _music = (PlayerPrefs.GetInt("Music",1) == 1) ? true : false;
        _ads = (PlayerPrefs.GetInt ("Ads", 1) == 1) ? true : false;
        _firstGame = (PlayerPrefs.GetInt("FirstGame", 1) == 1) ? true : false;
        _vibration = (PlayerPrefs.GetInt ("Vibration", 1) == 1) ? true : false;
        // At startup these apply the audio pause state and write the loaded values back to
        // PlayerPrefs.
        ConfigureMusic();
        ConfigureVibration();

     
    }

    //Adding and removing events with OnEnable and OnDisable
    private void OnEnable()
    {
        //Listning to events of other scripts
        IAPController.OnIAPPurchase += NoAdsPurchase;
        GameController.OnLose += HasPlayed;
    }

    private void OnDisable()
    {
        //Removing them
        IAPController.OnIAPPurchase -= NoAdsPurchase;
        GameController.OnLose -= HasPlayed;
    }

    #region Music Handling
    private void ConfigureMusic()
    {
        if (_music)
        {
            PlayerPrefs.SetInt("Music", 1);

            AudioListener.pause = false;
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);

            AudioListener.pause = true;
        }

        PlayerPrefs.Save();
    }

    #endregion

    #region Vibration Handling
    private void ConfigureVibration()
    {
        if (_vibration)
        {
            PlayerPrefs.SetInt("Vibration", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Vibration", 0);
        }

        PlayerPrefs.Save();
    }
    #endregion

    #region Settings Methods
    public void ToggleMusic()
    {
        _music = !_music;
        ConfigureMusic();
    }

    public void ToggleVibration()
    {
        _vibration = !_vibration;
        ConfigureVibration();
    }

    public void RemoveAds()
    {
        _ads = false;

        PlayerPrefs.SetInt("Ads", 0);
        PlayerPrefs.Save();


    }
    #endregion

    //IAP handling
    private void NoAdsPurchase(string id)
    {
        // Every purchase event removes ads, whatever product id it carries.
        RemoveAds();
    }

    /// <summary>
    /// Runs on every loss; only the first one changes the stored value, and later calls save the
    /// same 0 again.
    /// </summary>
    private void HasPlayed()
    {
        _firstGame = false;

        PlayerPrefs.SetInt("FirstGame", 0);
        PlayerPrefs.Save();
    }
}
