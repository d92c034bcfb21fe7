/*
 * Drives a started game with taps, tilt, axis input and the messages that physics or rendering
 * would send, then checks the player, the spawned barriers and clouds, the score, the sounds and
 * the game-over state. Each test reaches play through Play, which starts the game to the menu,
 * taps the menu at (360, 560) and runs one more frame so the in-game scene is running. Lean turns
 * the player's rotation into degrees. MoveSounds counts the move sound lines in everything the
 * game has printed since the test began.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest
{
    private static void Play()
    {
        StartGame();
        Tap(360, 560);
        Engine.Frames(1);
    }

    private static Transform Player
    {
        get { return GameObject.Find("Player").transform; }
    }

    /// <summary>
    /// With a rotation only around z, the quaternion's z and w are the sine and cosine of half the
    /// angle, so Atan2 gives that half angle in radians and 360/π turns it into whole degrees. For
    /// example, a 30 degree lean has z ≈ 0.259 and w ≈ 0.966, Atan2 gives ≈ 0.2618, and × 360/π
    /// gives ≈ 30.
    /// </summary>
    private static double Lean()
    {
        return Math.Atan2(Player.rotation.z, Player.rotation.w) * 360 / Math.PI;
    }

    /// <summary>
    /// Printed is never cleared during a test, so this count is cumulative and the expected values
    /// grow from one check to the next.
    /// </summary>
    private int MoveSounds
    {
        get { return Regex.Matches(Printed.ToString(), "Audio: play move").Count; }
    }

    [Fact]
    public void TiltOrArrowKeysMoveAndLeanThePlayerUntilGameOver()
    {
        Play();
        Engine.Axis(1);
        Wait(1);
        Assert.True(Player.position.x > 0);
        Assert.Equal(30, Lean(), 0);
        Assert.Equal(0, MoveSounds);

        // With the axis released, a tilt of 0.6 moves the lean to 70 degrees, and this is the
        // first change expected to play a move sound.
        Engine.Axis(0);
        Engine.Tilt(0.6f);
        Wait(2);
        Assert.Equal(70, Lean(), 0);
        Assert.Equal(1, MoveSounds);

        // After the crash, the player's x must stay the same over a further second even though the
        // tilt is still applied.
        Send("PlayerCollider", "OnCollisionEnter2D");
        var x = Player.position.x;
        Wait(1);
        Assert.Equal(x, Player.position.x);
    }

    [Fact]
    public void MiddleLeanBandsKeepTheSoundAndKeysStopLeaningOnceTiltIsRead()
    {
        Play();
        Engine.Tilt(-0.45f);
        Wait(2);
        // Tilts of -0.45 and 0.3 give leans of -50 and 30, and neither change plays a move sound.
        Assert.Equal(-50, Lean(), 0);
        Engine.Tilt(0.3f);
        Wait(2);
        Assert.Equal(30, Lean(), 0);
        Assert.Equal(0, MoveSounds);

        // One frame at a tilt of -0.6 plays the first sound. After that, the axis still moves the
        // player right, but the lean settles at 0 and adds a second sound.
        Engine.Tilt(-0.6f);
        Engine.Frames(1);
        Engine.Tilt(0);
        Engine.Axis(1);
        var x = Player.position.x;
        Wait(2);
        Assert.True(Player.position.x > x);
        Assert.Equal(0, Lean(), 0);
        Assert.Equal(2, MoveSounds);
    }

    [Fact]
    public void BarriersAndCloudsRiseScoreCountsAndTheyStopAtGameOver()
    {
        Play();
        // After a little over three seconds, at least one barrier and one cloud have been spawned;
        // Find returns one clone of each name.
        Wait(3.05f);
        var barrier = GameObject.Find("Barrier(Clone)").transform;
        var cloud = GameObject.Find("Cloud(Clone)").transform;
        Assert.True(cloud.position.y < -5);
        Assert.True(barrier.position.y > cloud.position.y + 2);

        // Leaving a trigger raises the score to 1, which the Score text object shows.
        Send("PlayerCollider", "OnTriggerExit2D");
        Assert.Contains("object Score at (-2.34, 4.53) lean 0 text \"1\"", Screen());

        // After the crash, the cloud stops rising and the barrier's body becomes kinematic.
        Send("PlayerCollider", "OnCollisionEnter2D");
        var y = cloud.position.y;
        Wait(1);
        Assert.Equal(y, cloud.position.y);
        Assert.True(barrier.GetComponent<Rigidbody2D>().isKinematic);

        // A barrier that goes off screen is destroyed.
        Send("Barrier(Clone)", "OnBecameInvisible");
        Assert.Null(GameObject.Find("Barrier(Clone)"));
    }

    [Fact]
    public void InstructionsShowForDelayOnTheFirstPlayOnly()
    {
        Play();
        Wait(2.5f);
        Assert.NotNull(GameObject.Find("Instructions"));
        Wait(1);
        Assert.Null(GameObject.Find("Instructions"));

        Send("PlayerCollider", "OnCollisionEnter2D");
        Tap(470, 770);
        Engine.Frames(1);
        // After game over, the tap at (470, 770) leads back into InGame, and this time no
        // instructions appear.
        Assert.NotNull(GameObject.Find("InGame"));
        Assert.Null(GameObject.Find("Instructions"));
    }

    [Fact]
    public void CrashKicksShowsTheDialogAndKeepsAndSyncsANewBest()
    {
        SetUser("42", "Ann", "Lee");
        Play();
        Assert.True(Game.adBanner.Visible);
        Send("PlayerCollider", "OnTriggerExit2D");
        Send("PlayerCollider", "OnTriggerExit2D");
        Send("PlayerCollider", "OnCollisionEnter2D");
        var collider = GameObject.Find("PlayerCollider").transform;
        Wait(0.1f);
        var kicked = collider.position.y;
        Assert.True(kicked > 0);
        Wait(0.5f);
        Assert.True(collider.position.y < kicked);

        var screen = Screen();
        Assert.Contains("\"Score: 2\"", screen);
        Assert.Contains("button (220,720 100x100)", screen);
        Assert.Contains("button (420,720 100x100)", screen);
        Assert.DoesNotContain("window 3", screen);
        using (var http = new HttpClient())
            Assert.Contains("\"FbId\":\"42\",\"FirstName\":\"You\",\"LastName\":\"\",\"Score\":2", http.GetStringAsync(ServerUrl + "/tables/Scoreboard?fbId=42&accessToken=t").Result);

        Tap(270, 770);
        Assert.Contains("\"Highscore: 2\"", Screen());
        Assert.False(Game.adBanner.Visible);
        // The best is still 2 after a restart with nobody signed in, because StartGame keeps
        // PlayerPrefs.
        SetUser(null, null, null);
        StartGame();
        Assert.Equal(2, Game.HighScore);
    }

    [Fact]
    public void SignedOutFallingOffScreenShowsTheToastThatOpensTheBoardWithALogin()
    {
        Play();
        Send("PlayerCollider", "OnBecameInvisible");
        Wait(0.5f);
        Assert.Contains("\"Score: 0\"", Screen());
        Assert.Contains("button (110,20 500x90) \"See how you compare to your friends\"", Screen());

        SetUser("42", "Ann", "Lee");
        // The tap falls inside the toast button at (110, 20), which is 500 by 90. With a user now
        // available, this tap signs in and opens the leaderboard.
        Tap(360, 65);
        Engine.Frames(1);
        Assert.NotNull(GameObject.Find("LeaderBoard"));
        Assert.True(FB.IsLoggedIn);
    }

    [Fact]
    public void GameOverKeepsOnlyAHigherBestAndHappensOnce()
    {
        StartGame();
        Game.HighScore = 5;
        Tap(360, 560);
        Engine.Frames(1);
        Send("PlayerCollider", "OnTriggerExit2D");
        Send("PlayerCollider", "OnCollisionEnter2D");
        Assert.Equal(5, Game.HighScore);

        // A second game over, after the crash, would keep this score.
        Game.score = 9;
        // The best is still 5 here, so the crash's game over was the only one, and this message
        // does not run game over again.
        Send("PlayerCollider", "OnBecameInvisible");
        Assert.Equal(5, Game.HighScore);
    }
}
