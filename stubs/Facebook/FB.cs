// Stand-in for Facebook's Unity SDK (FB, FBResult and the Facebook namespace's delegates): a
// sign-in stand-in for the one user that FB_USER_ID, FB_FIRST_NAME and FB_LAST_NAME configure.
// Nothing reaches Facebook; with no FB_USER_ID nobody can sign in.
using System;
using System.Collections.Generic;
using Facebook;
using Newtonsoft.Json;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET
    }
}

public sealed class FBResult
{
    public FBResult(string text)
    {
        Text = text;
    }

    public string Text { get; private set; }
}

public static class FB
{
    public static string UserId { get; private set; } = string.Empty;

    /// <summary>Empty while signed out; made from the user's id while signed in.</summary>
    public static string AccessToken { get; private set; } = string.Empty;

    public static bool IsLoggedIn
    {
        get { return AccessToken != string.Empty; }
    }

    /// <summary>The configured user is found signed in already, as a remembered session.</summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        SignIn();
        if (onInitComplete != null) onInitComplete();
    }

    /// <summary>Signs the configured user in; with none it ends as a cancelled login.</summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        SignIn();
        if (callback != null)
            callback(IsLoggedIn ? new FBResult("{\"access_token\":\"" + AccessToken + "\"}") : new FBResult("{\"cancelled\":true}"));
    }

    public static void Logout()
    {
        UserId = string.Empty;
        AccessToken = string.Empty;
    }

    /// <summary>Answers "me" with the signed-in user's id, first_name and last_name; anything else with no text.</summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn || !query.StartsWith("me"))
        {
            callback(new FBResult(string.Empty));
            return;
        }
        callback(new FBResult(JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "id", UserId },
            { "first_name", Environment.GetEnvironmentVariable("FB_FIRST_NAME") ?? string.Empty },
            { "last_name", Environment.GetEnvironmentVariable("FB_LAST_NAME") ?? string.Empty }
        })));
    }

    /// <summary>Prints the post that the feed dialog would show.</summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "")
    {
        Console.WriteLine("Facebook feed post: \"" + linkDescription + "\" " + linkName + " " + link);
    }

    private static void SignIn()
    {
        UserId = Environment.GetEnvironmentVariable("FB_USER_ID") ?? string.Empty;
        AccessToken = UserId == string.Empty ? string.Empty : "token-" + UserId;
    }
}
