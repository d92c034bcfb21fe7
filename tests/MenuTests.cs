/*
 * Starts the game to the menu and uses its taps and keys for play, the leaderboard, settings,
 * sharing and quitting. It also checks start-up sign-in sync and the ad banner fallback. Mute
 * settings and the best score are checked again after StartGame restarts the game, which keeps
 * PlayerPrefs. The audio, Facebook, URL and ad lines the game prints are looked up in Printed.
 */
using Reign;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartKeepsTheGameManagerOpensTheMenuAndSyncsARememberedUser()
    {
        PostScore("42", "Ann", "Lee", 37);
        SetUser("42", "Ann", "Lee");
        StartGame();
        // After 0.6 seconds, the remembered user is signed in and the server's 37 has become the
        // best score.
        Wait(0.6f);

        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Null(GameObject.Find("Loader"));
        Assert.True(FB.IsLoggedIn);
        Assert.False(Game.adBanner.Visible);
        Assert.Equal(37, Game.HighScore);
        Assert.True(Game.FramesPerSec > 0);
    }

    [Fact]
    public void MenuShowsTheHighScoreAndOpensPlayLeaderboardOrQuits()
    {
        StartGame();
        Game.HighScore = 12;
        Assert.Contains("\"Highscore: 12\"", Screen());
        Assert.False(Game.adBanner.Visible);

        // Each tap leaves the menu, so every choice after this one needs a fresh StartGame.
        Tap(360, 560);
        Assert.NotNull(GameObject.Find("InGame"));

        StartGame();
        Tap(135, 585);
        Assert.NotNull(GameObject.Find("LeaderBoard"));

        StartGame();
        Engine.Key(KeyCode.Escape);
        Engine.Frames(1);
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void SettingsMuteKeptAcrossRestartsAndFacebookSignInAndOut()
    {
        PostScore("42", "Ann", "Lee", 80);
        StartGame();
        Tap(585, 585);
        // These two taps inside the settings window at (585, 585) mute the music and the sound;
        // after a restart, both buttons offer unmute, so the choice was kept.
        Tap(360, 505);
        Tap(360, 625);
        Assert.Contains("Audio: stop music", Printed.ToString());

        StartGame();
        Tap(585, 585);
        Assert.Contains("\"unmute music\"", Screen());
        Assert.Contains("\"unmute sound fx\"", Screen());

        Tap(360, 745);
        Assert.False(FB.IsLoggedIn);

        SetUser("42", "Ann", "Lee");
        Game.HighScore = 50;
        // Signing in here replaces the local best of 50 with the server's 80 for this id.
        Tap(360, 745);
        Engine.Frames(1);
        Assert.Equal("Ann L.", Game.PlayerName);
        Assert.Equal(80, Game.HighScore);
        Assert.Contains("\"sign out of Facebook\"", Screen());

        // Signing out clears the player's name and resets the best score to 0.
        Tap(360, 745);
        Assert.False(FB.IsLoggedIn);
        Assert.Null(Game.PlayerName);
        Assert.Equal(0, Game.HighScore);

        Tap(675, 360);
        Assert.DoesNotContain("window 2", Screen());
    }

    [Fact]
    public void ShareTogglesAndPostsTheScoreSigningInFirst()
    {
        StartGame();
        Game.HighScore = 5;
        Tap(600, 1180);
        Assert.Contains("window 4", Screen());

        SetUser("42", "Ann", "Lee");
        // Posting to the feed signs in first, and the message includes the best score of 5.
        Tap(600, 980);
        Assert.True(FB.IsLoggedIn);
        Assert.Contains("Facebook feed post: \"I've scored 5 playing Parachute Plummet, try and beat me\"", Printed.ToString());

        Tap(600, 1080);
        // The tweet text is form-encoded, so the apostrophe becomes %27 and the spaces become +.
        Assert.Contains("Open URL: http://twitter.com/intent/tweet?text=I%27ve+scored+5+playing", Printed.ToString());

        Tap(600, 1180);
        Assert.DoesNotContain("window 4", Screen());
    }

    [Fact]
    public void ShareMessageWithoutAHighScoreHasNoScore()
    {
        SetUser("42", "Ann", "Lee");
        StartGame();
        Tap(600, 1180);
        Tap(600, 980);
        // With a best score of 0, the shared message carries no score.
        Assert.Contains("Facebook feed post: \"What a great game, check it out\"", Printed.ToString());
    }

    [Fact]
    public void PlayerNameIsFirstNameAndInitialOrNullWithoutFirstName()
    {
        StartGame();
        Assert.Null(Game.PlayerName);
        Game.PlayerFirstName = "Ann";
        Game.PlayerLastName = "Lee";
        Assert.Equal("Ann L.", Game.PlayerName);
    }

    [Fact]
    public void BannerThatFailsMovesOnToTheNextConfiguration()
    {
        AdManager.NoFill = true;
        StartGame();
        Wait(0.1f);

        var printed = Printed.ToString();
        // NoFill makes banner requests fail, so the second configuration is requested after the
        // first. After these failures, adBanner ends null.
        var first = printed.IndexOf("Ad: banner requested (iOS iAd, Android AdMob");
        var second = printed.IndexOf("Ad: banner requested (iOS AdMob, Android AdMob");
        Assert.True(first >= 0 && second > first, printed);
        Assert.Null(Game.adBanner);
    }
}
