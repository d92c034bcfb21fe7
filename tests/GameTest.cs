using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Collections.Generic;
using Reign;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: the example's scenes, frames of the engine stand-in, a fresh
/// stand-in server and a fresh persistent data folder for each test. What the game prints is kept.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StandInServer _server;
    protected readonly StringWriter Printed = new StringWriter();
    protected readonly string DataPath = Directory.CreateTempSubdirectory().FullName;
    protected readonly string ServerUrl;

    protected GameTest()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        _server = new StandInServer().Start(port);
        ServerUrl = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("STAND_IN_SERVER", ServerUrl);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        SetUser(null, null, null);
        AdManager.NoFill = false;
        Console.SetOut(Printed);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        _server.Stop();
        Directory.Delete(DataPath, true);
    }

    /// <summary>The Facebook user that can sign in; null for nobody.</summary>
    protected static void SetUser(string id, string firstName, string lastName)
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", id);
        Environment.SetEnvironmentVariable("FB_FIRST_NAME", firstName);
        Environment.SetEnvironmentVariable("FB_LAST_NAME", lastName);
    }

    /// <summary>Starts the game afresh, as the start does, up to the menu; PlayerPrefs stay.</summary>
    protected static void StartGame()
    {
        Engine.Reset();
        Program.RegisterScenes();
        Engine.Load("Loader");
        Engine.Frames(2);
    }

    protected void PostScore(string fbId, string firstName, string lastName, int score)
    {
        using (var http = new HttpClient())
            http.PostAsync(ServerUrl + "/tables/Scoreboard", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "FbId", fbId }, { "FirstName", firstName }, { "LastName", lastName }, { "Score", score.ToString() }
            })).Result.EnsureSuccessStatusCode();
    }

    protected static void Tap(float x, float y)
    {
        Engine.Tap(x, y);
        Engine.Frames(1);
    }

    /// <summary>Sends what Unity's physics or renderer would, then runs the frame that delivers it.</summary>
    protected static void Send(string objectName, string message)
    {
        Assert.True(Engine.Send(objectName, message), objectName);
        Engine.Frames(1);
    }

    protected static void Wait(float seconds)
    {
        Engine.Frames((int)Math.Round(seconds / Time.deltaTime));
    }

    /// <summary>Runs one frame and tells what it drew, as the start's screen command does.</summary>
    protected static string Screen()
    {
        Engine.Frames(1);
        return Engine.ScreenText();
    }

    protected static GameManager Game
    {
        get { return UnityEngine.Object.FindObjectOfType<GameManager>(); }
    }
}
