/*
 * Creates a bottom banner ad from an ordered list of ad configurations, and moves on to the next
 * configuration each time an ad fails to load. LoadAd disposes whatever banner GameManager holds,
 * advances a shared attempt counter and creates the banner for that position. AdEvent is the
 * callback for every configuration. It shows the banner on success only during play or game over,
 * and on failure hides it and calls LoadAd again. The banner object lives on GameManager, so other
 * scenes can hide it.
 */
using System.Collections.Generic;
using Reign;

public class BannerManager
{
    private readonly IList<AdDesc> _adSettings;
    private readonly GameManager _gameManager;

    /// <summary>
    /// One-based index of the configuration last tried; it only ever increases, so once both
    /// configurations have failed no further banner is created by this instance.
    /// </summary>
    private int _adAttempt;

    public BannerManager(GameManager gameManager)
    {
        _gameManager = gameManager;
        _adSettings = new List<AdDesc>
        {
            new AdDesc()
            {
                EventCallback = AdEvent,
                WP8_AdMob_UnitID = "YOUR_WP8_ADMOB_UNIT_ID",
                WP8_AdMob_AdGravity = AdGravity.BOTTOM,
                iOS_iAd_AdGravity = AdGravity.BOTTOM,
                Android_AdMob_UnitID = "YOUR_ANDROID_ADMOB_UNIT_ID",
                Android_AdMob_AdSize = Android_AdMob_AdSize.BANNER,
                Android_AdMob_AdGravity = AdGravity.BOTTOM,
                WP8_AdAPI = AdAPIs.AdMob,
                iOS_AdAPI = AdAPIs.iAd,
                Android_AdAPI = AdAPIs.AdMob,
            },
            new AdDesc()
            {
                EventCallback = AdEvent,
                WP8_AdMob_UnitID = "YOUR_WP8_ADMOB_UNIT_ID",
                WP8_AdMob_AdGravity = AdGravity.BOTTOM,
                iOS_AdMob_UnitID = "YOUR_IOS_ADMOB_UNIT_ID",
                iOS_AdMob_AdGravity = AdGravity.BOTTOM,
                iOS_AdMob_AdSize = iOS_AdMob_AdSize.Banner,
                Android_AdMob_UnitID = "YOUR_ANDROID_ADMOB_UNIT_ID",
                Android_AdMob_AdSize = Android_AdMob_AdSize.BANNER,
                Android_AdMob_AdGravity = AdGravity.BOTTOM,
                WP8_AdAPI = AdAPIs.AdMob,
                iOS_AdAPI = AdAPIs.AdMob,
                Android_AdAPI = AdAPIs.AdMob,
            }
        };
    }

    public void LoadAd()
    {
        if (_gameManager.adBanner != null)
        {
            AdManager.DisposeAd(_gameManager.adBanner);
            _gameManager.adBanner = null;
        }

        _adAttempt++;

        // With two configurations, the first call gives attempt 1 and index 0, and a failure gives
        // attempt 2 and index 1. A second failure gives attempt 3, which skips creation.
        if (_adAttempt <= _adSettings.Count)
        {
            CreateAd(_adSettings[_adAttempt - 1]);
        }
    }

    void CreateAd(AdDesc adDesc)
    {
        if (adDesc == null) return;

        _gameManager.adBanner = AdManager.CreateAd(adDesc, null);
    }

    void AdEvent(AdEvents adEvent, string eventMessage)
    {
        switch (adEvent)
        {
            case AdEvents.OnReceivedAd:
                if (_gameManager.State == GameState.Playing || _gameManager.State == GameState.GameOver)
                {
                    _gameManager.adBanner.Visible = true;
                }
                break;
            case AdEvents.OnFailedToReceiveAd:
                _gameManager.adBanner.Visible = false;
                LoadAd();
                break;
        }
    }
}
