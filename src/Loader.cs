/*
 * Startup scene script. It keeps the GameManager alive across scene loads, initializes Facebook,
 * loads an ad with its banner hidden, and then switches to the Menu scene.
 */
using System;
using UnityEngine;

public class Loader : MonoBehaviour
{
    private GameManager _gameManager;

    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        DontDestroyOnLoad(_gameManager.gameObject);
        FB.Init(OnInitComplete, null);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        new BannerManager(_gameManager).LoadAd();
        _gameManager.adBanner.Visible = false;
        Application.LoadLevel("Menu");
    }
    
    private void OnInitComplete()
    {
        // Once Facebook init finishes, a logged-in user's score is synced using their Facebook id.
        if(FB.AccessToken != String.Empty && FB.IsLoggedIn) {
            _gameManager.SyncScore(FB.UserId);
        }
    }
}
