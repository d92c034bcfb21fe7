using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderBoardTests : GameTest
{
    private static void OpenBoard()
    {
        StartGame();
        Tap(135, 585);
    }

    private string Photo(string fbId)
    {
        return Path.Combine(DataPath, "_cache", fbId + ".jpg");
    }

    [Fact]
    public void GlobalBoardShowsRowsAndPodiumThenTheCacheAtOnceAndKeepsItWhenUnreachable()
    {
        PostScore("1", "Ann", "Lee", 30);
        PostScore("2", "Bob", "", 20);
        StartGame();
        Game.HighScore = 25;
        Tap(135, 585);
        // The first frame after opening shows only Loading; the rows arrive on the next frame.
        Assert.Contains("label (160,490 400x100) \"Loading..\"", Screen());

        var screen = Screen();
        // Rows are 60 pixels apart and sorted by score. The local best of 25 appears as "You " in
        // green, between Ann's 30 and Bob's 20. A name shows as the first name plus the last
        // initial, so an empty last name leaves "Bob ".
        Assert.Contains("label (130,715 540x60) \"Ann L.\" #ffffff", screen);
        Assert.Contains("label (130,775 540x60) \"You \" #358e17", screen);
        Assert.Contains("label (130,835 540x60) \"Bob \" #ffffff", screen);
        Assert.Contains("label (530,835 120x60) \"20\" #ffffff", screen);
        Assert.Contains("object Name at (0, 0) lean 0 text \"Ann L.\\n30\"", screen);
        Assert.DoesNotContain("Loading..", screen);

        // With the server unreachable, reopening shows Loading together with the cached rows at
        // once. The next frame swaps in an error label but keeps those rows.
        Environment.SetEnvironmentVariable("STAND_IN_SERVER", "http://127.0.0.1:1");
        OpenBoard();
        screen = Screen();
        Assert.Contains("\"Loading..\"", screen);
        Assert.Contains("\"Ann L.\"", screen);
        screen = Screen();
        Assert.Contains("\"Unable to load Scores\"", screen);
        Assert.Contains("\"Bob \"", screen);
    }

    [Fact]
    public void FacebookButtonSignsInAndLoadsFriendsScores()
    {
        PostScore("1", "Ann", "Lee", 30);
        OpenBoard();
        Engine.Frames(2);
        Tap(180, 640);
        Engine.Frames(1);
        // With no user available, the tap leaves the player signed out and stores no friends
        // board.
        Assert.False(FB.IsLoggedIn);
        Assert.Null(Common.GetLeaderboardData("FriendsBoardCache"));

        SetUser("1", "Ann", "Lee");
        Tap(180, 640);
        Engine.Frames(1);
        Assert.Equal("Ann L.", Game.PlayerName);
        // The friends board holds only the signed-in player's own server score of 30, listed as
        // "You ".
        var friend = Common.GetLeaderboardData("FriendsBoardCache").LeaderBoardItems.Single();
        Assert.Equal("You ", friend.Player);
        Assert.Equal(30, friend.Score);
    }

    [Fact]
    public void ReloadClearsThePhotoCacheAndLoadsTheBoardAgain()
    {
        PostScore("1", "Ann", "Lee", 30);
        OpenBoard();
        Engine.Frames(3);
        Assert.True(File.Exists(Photo("1")));

        PostScore("2", "Bob", "", 40);
        // Reload deletes the cached photo at once; the reloaded rows include Bob's new score, and
        // a frame later the photo is downloaded again.
        Tap(660, 1220);
        Assert.False(File.Exists(Photo("1")));
        Assert.Contains("\"Bob \"", Screen());
        Engine.Frames(1);
        Assert.True(File.Exists(Photo("1")));
    }

    [Fact]
    public void PodiumPhotosComeFromTheServerThenFromTheCacheForFiveDaysWithShortNames()
    {
        PostScore("1", "Christopher", "Robin", 30);
        OpenBoard();
        Engine.Frames(2);
        var screen = Screen();
        Assert.Contains("object 1 at (0, 0) lean 0 shown with texture", screen);
        // A long first name is cut to six letters plus "..", so "Christopher Robin" becomes
        // "Christ.. R.". With only one score, the third podium place is hidden.
        Assert.Contains("text \"Christ.. R.\\n30\"", screen);
        Assert.Contains("object 3 at (0, 0) lean 0 hidden", screen);
        var served = File.ReadAllBytes(Photo("1"));

        // Overwriting the cached photo with 2000 zero bytes and dating it six days back makes it
        // stale, so reopening the board replaces it with the served bytes.
        File.WriteAllBytes(Photo("1"), new byte[2000]);
        File.SetLastWriteTimeUtc(Photo("1"), DateTime.UtcNow.AddDays(-6));
        OpenBoard();
        Engine.Frames(2);
        Assert.Equal(served, File.ReadAllBytes(Photo("1")));

        Environment.SetEnvironmentVariable("STAND_IN_SERVER", "http://127.0.0.1:1");
        // Even with the server unreachable, the fresh cached photo still gives the first podium
        // place its texture.
        OpenBoard();
        Assert.Contains("object 1 at (0, 0) lean 0 shown with texture", Screen());
    }

    [Fact]
    public void DragInsideTheListScrollsItAndBackReturnsToTheMenu()
    {
        for (var i = 1; i <= 12; i++)
            PostScore(i.ToString(), "P" + i, "", i);
        OpenBoard();
        Engine.Frames(1);
        Engine.Drag(100, 300, 120);
        // After the first drag, the top row still shows rank 1. After the second, it shows rank 3,
        // so the list has scrolled by two rows.
        Assert.Contains("label (30,715 80x60) \"1\"", Screen());
        Engine.Drag(100, 800, 120);
        Assert.Contains("label (30,715 80x60) \"3\"", Screen());

        Engine.Key(KeyCode.Escape);
        Engine.Frames(1);
        Assert.NotNull(GameObject.Find("Menu"));
    }
}
