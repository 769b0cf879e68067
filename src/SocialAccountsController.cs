/*
 * Opens one of four social profiles. It first tries the app's URL scheme and, if the game was not
 * sent to the background within one second, opens the web page instead. OnApplicationPause records
 * the switch away. When the game regains focus after an Open call, OnApplicationPause raises
 * OnAccountVisited for the account opened. Each Open method sets the external-call flag before
 * starting the coroutine so the later resume can be matched to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Size is last, so its value, 4, equals the number of accounts listed before it.
/// </summary>
public enum SocialAccount
{
    Facebook,
    Twitter,
    Instagram,
    Snapchat,
    Size
}

//Takes care of redirecting the player to the official social accounts of the game.
public class SocialAccountsController : MonoSingleton<SocialAccountsController>
{
    public delegate void SocialAccountEvent(SocialAccount account);
    public static event SocialAccountEvent OnAccountVisited;
    //Control variables
    private bool _leftApp;
    private bool _externalAppCalled;
    private SocialAccount _appVisiting;
    //Official social accounts
    [SerializeField]
    private string _facebookPageName = string.Empty;
    [SerializeField]
    private string _facebookPageID = string.Empty;
    [SerializeField]
    private string _twitterUser = string.Empty;
    [SerializeField]
    private string _instagramUser = string.Empty;
    [SerializeField]
    private string _snapchatUser = string.Empty;



    //This coroutine will try to redirect the player to the desired social application.
    //If it is unable to open the app... it will then go to the default web application (if the account is set)
    IEnumerator OpenSocialApp(SocialAccount app = SocialAccount.Facebook, string userID = "")
    {
        string mobileURLScheme = string.Empty;
        string httpURL = string.Empty;
        string aux = string.Empty;

        // Stored so OnApplicationPause can report which account was opened when focus returns.
        _appVisiting = app;

        switch (app)
        {
            case SocialAccount.Facebook:
                // A non-empty userID replaces the configured name, but Facebook's app link always
                // uses the configured page ID.
                aux = (userID != string.Empty) ? userID : _facebookPageName;
                mobileURLScheme = "fb://profile/" + _facebookPageID;
                httpURL = "https://www.facebook.com/" + aux;
                break;

            case SocialAccount.Twitter:
                aux = (userID != string.Empty) ? userID : _twitterUser;
                mobileURLScheme = "twitter://user?screen_name=" + aux;
                httpURL = "https://www.twitter.com/" + aux;
                break;

            case SocialAccount.Instagram:
                aux = (userID != string.Empty) ? userID : _instagramUser;
                mobileURLScheme = "instagram://user?username=" + aux;
                httpURL = "https://www.instagram.com/" + aux;
                break;      
            
            case SocialAccount.Snapchat:
                aux = (userID != string.Empty) ? userID : _snapchatUser;
                mobileURLScheme = "snapchat://add/" + aux;
                httpURL = "http://snapchat.com/add/" + aux;
                break;

            default:
                Debug.LogError("Error trying to open unknown" + this.name + " social app");
                break;
        }

        // Cleared right before opening so only a pause caused by this attempt counts.
        _leftApp = false;
        Application.OpenURL(mobileURLScheme);

        // If an app opened, the game is paused during this wait and _leftApp is set. The flag is
        // consumed on return; otherwise the web URL opens as the fallback.
        yield return new WaitForSeconds(1.0f);

        //Check if we left the application
        if (_leftApp)
        {
            _leftApp = false;
        }
        else
        {
            Application.OpenURL(httpURL);
        }
    }

    //This method will notify the controller if the applcation is switching
    void OnApplicationPause(bool isPaused)
    {
        // Pausing marks that the game was left. Resuming after an Open call raises
        // OnAccountVisited once and then clears the request flag.
        if (isPaused)
        {
            _leftApp = true;
        }
        else if(_externalAppCalled)
        {
            if (OnAccountVisited != null)
            {
                OnAccountVisited(_appVisiting);
            }

            _externalAppCalled = false;
        }
    }

    #region SOCIAL METHODS
    public void OpenFacebook(string userID = "")
    {
        _externalAppCalled = true;
        StartCoroutine(OpenSocialApp(SocialAccount.Facebook, userID));
    }

    public void OpenInstagram(string userID = "")
    {
        _externalAppCalled = true;
        StartCoroutine(OpenSocialApp(SocialAccount.Instagram, userID));
    }

    public void OpenTwitter(string userID = "")
    {
        _externalAppCalled = true;
        StartCoroutine(OpenSocialApp(SocialAccount.Twitter, userID));
    }

    public void OpenSnapchat(string userID = "")
    {
        _externalAppCalled = true;
        StartCoroutine(OpenSocialApp(SocialAccount.Snapchat, userID));
    }
    #endregion
}
