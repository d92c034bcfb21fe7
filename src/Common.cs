using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Layout on a virtual portrait screen of 720 x 1280, text helpers and the leaderboard cache.
/// </summary>
public static class Common
{
    public const int virtualWidth = 720;
    public const int virtualHeight = 1280;

    /// <summary>
    /// Scales the virtual screen to the real one.
    /// </summary>
    public static Matrix4x4 matrix
    {
        get { return Matrix4x4.Scale(new Vector3(Screen.width / (float)virtualWidth, Screen.height / (float)virtualHeight, 1f)); }
    }

    /// <summary>
    /// Draws the text in the shadow colour 3 units down and right, when dropShadow is set, then
    /// in the text colour, at the given size.
    /// </summary>
    public static void DropShadowText(GUIStyle style, Rect rect, string text, int fontSize, string textColourHex, string shadowColourHex, bool dropShadow)
    {
        var textStyle = new GUIStyle(style) { fontSize = fontSize };
        if (dropShadow)
        {
            textStyle.normal.textColor = HexToColor(shadowColourHex);
            GUI.Label(new Rect(rect.x + 3, rect.y + 3, rect.width, rect.height), text, textStyle);
        }
        textStyle.normal.textColor = HexToColor(textColourHex);
        GUI.Label(rect, text, textStyle);
    }

    /// <summary>
    /// "rrggbb" to a colour: "358e17" is green.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        var r = System.Convert.ToByte(hex.Substring(0, 2), 16);
        var g = System.Convert.ToByte(hex.Substring(2, 2), 16);
        var b = System.Convert.ToByte(hex.Substring(4, 2), 16);
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    /// <summary>
    /// Null while nothing is stored under the key.
    /// </summary>
    public static LeaderboardContainer GetLeaderboardData(string key)
    {
        var json = PlayerPrefs.GetString(key);
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<LeaderboardContainer>(json);
    }

    public static void SetLeaderboardData(string key, LeaderboardContainer container)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(container));
    }
}
