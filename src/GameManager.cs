/*
 * Holds the state that every scene's scripts share: game state, current score, the ad banner, the
 * leaderboard service, the audio manager and the GUI styles they draw with. High score and player
 * names live in PlayerPrefs behind properties, so they survive restarts. Start launches a
 * frame-rate sampling coroutine and builds the service and the game font. After a social login,
 * FbLogin stores the player's names and calls SyncScore. SyncScore sends the local high score to
 * the leaderboard service, and SaveScore then overwrites it with the score the service returns.
 */
using Facebook;
using Facebook.MiniJSON;
using Reign;
using SampleClassLibrary.Proxies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameManager : MonoBehaviour
{
    private bool _enableAds = true;

    public GameState State;//Game state

    public int score;//Current game score

    public Ad adBanner;//Ad object

    public ILeaderBoardService leaderBoardService;

    public AudioManager audioManager;

    public int playsThisSession;

    public Texture2D ModalOverlay;

    public GUIStyle GameFont;
    public GUIStyle ButtonStyle;
    public GUIStyle ExitButtonStyle = new GUIStyle();
    public GUIStyle OkButtonStyle = new GUIStyle();
    public GUIStyle MenuButtonStyle = new GUIStyle();
    public GUIStyle FacebookButtonStyle = new GUIStyle();
    public GUIStyle FacebookInGameButtonStyle = new GUIStyle();
    public GUIStyle ModalStyle = new GUIStyle();
    public GUIStyle UnMuteMusicButtonStyle = new GUIStyle();
    public GUIStyle MuteMusicButtonStyle = new GUIStyle();
    public GUIStyle UnMuteSfxButtonStyle = new GUIStyle();
    public GUIStyle MuteSfxButtonStyle = new GUIStyle();
    public GUIStyle FacebookShareButtonStyle = new GUIStyle();
    public GUIStyle TwitterShareButtonStyle = new GUIStyle();

    public int FramesPerSec { get; protected set; }

    public float frequency = 0.5f;

    public bool EnableAds
    {
        get
        {
            return _enableAds;
        }
        set
        {
            _enableAds = value;
        }
    }

    public bool LeaderboardFromToast { get; set; }

    public int HighScore
    {
        // PlayerPrefs.GetInt returns 0 when the key has never been set, so a new player starts
        // with a high score of zero.
        get { return PlayerPrefs.GetInt("HighScore"); }
        set { PlayerPrefs.SetInt("HighScore", value); }
    }

    public string PlayerFirstName
    {
        get { return PlayerPrefs.GetString("PlayerFirstName"); }
        set { PlayerPrefs.SetString("PlayerFirstName", value); }
    }

    public string PlayerLastName
    {
        get { return PlayerPrefs.GetString("PlayerLastName"); }
        set { PlayerPrefs.SetString("PlayerLastName", value); }
    }

    public string PlayerName
    {
        get
        {
            if (String.IsNullOrEmpty(PlayerFirstName))
                return null;

            // Shortens the last name to its initial, so first name A and last name Bcd give "A
            // B."; returns null while no first name is stored.
            return string.Format("{0} {1}.", PlayerFirstName, PlayerLastName.Substring(0, 1));
        }
    }

    /// <summary>
    /// Counts frames over each window of frequency seconds, timed in real time, so 30 frames over
    /// 0.5 seconds gives FramesPerSec 60.
    /// </summary>
    IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
        }
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(FPS());

        audioManager = GetComponent<AudioManager>();

        leaderBoardService = new AzureMobileServicesLeaderBoardService(this);

        // Sets the time scale back to 1, so play runs at normal speed even if a previous scene
        // left it changed.
        Time.timeScale = 1;

        GameFont = new GUIStyle()
        {
            font = (Font)Resources.Load("Fonts/BradBunR"),
            fontSize = 60,
            alignment = TextAnchor.MiddleCenter
        };

        GameFont.normal.textColor = Color.white;
    }

    public void ClearPlayer()
    {
        // Resets the stored score id, both names and the high score, so PlayerName returns null
        // afterwards.
        PlayerPrefs.SetString("ScoreId", string.Empty);
        PlayerFirstName = string.Empty;
        PlayerLastName = string.Empty;
        HighScore = 0;
    }

    public void FbLogin(FBResult fbResult)
    {
        var json = Json.Deserialize(fbResult.Text) as Dictionary<string, object>;
        PlayerFirstName = json["first_name"].ToString();
        PlayerLastName = json["last_name"].ToString();
        SyncScore(FB.UserId);
    }

    public void SyncScore(string fbId)
    {
        try
        {
            // SaveScore is passed as the service's callback for the stored record; exceptions
            // thrown during this call are logged and not rethrown.
            leaderBoardService.SaveScore(fbId, HighScore, PlayerFirstName, PlayerLastName, SaveScore);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void SaveScore(HighScore highScore)
    {
        HighScore = highScore.Score;
    }

    //Draws GUI style elements
    void OnGUI()
    {
        // Rebuilt on every GUI event, because GUI.skin can only be read inside OnGUI.
        ButtonStyle = new GUIStyle(GUI.skin.button)
        {
            font = (Font)Resources.Load("Fonts/BradBunR"),
            fontSize = 60,
            alignment = TextAnchor.MiddleCenter
        };
    }

    //Sets game state to GameOver
    public void GameOver()
    {
        State = GameState.GameOver;
    }
}
