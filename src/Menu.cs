/*
 * Main menu scene, drawn with Unity's immediate-mode GUI on every frame. It finds the persistent
 * GameManager and loads the Loader scene instead when none exists. Buttons start play, open the
 * leaderboard, toggle a share panel and open a settings modal, all drawn by Modal. The flags
 * _showShare and _showSettings carry panel state from one OnGUI pass to the next. Facebook sign-in
 * and sign-out are also reported to analytics as social hits.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{    
    public GUIStyle PlayButtonStyle = new GUIStyle();
    public GUIStyle ShareButtonStyle = new GUIStyle();
    public GUIStyle SettingsButtonStyle = new GUIStyle();
    public GUIStyle LeaderBoardButtonStyle = new GUIStyle();
    public GUIStyle ShareBackgroundStyle = new GUIStyle();

    private const string SHARE_URL = "https://game-page.example/share";
    private const string SHARE_MESSAGE_WITH_SCORE = "I've scored {0} playing Parachute Plummet, try and beat me";
    private const string SHARE_MESSAGE = "What a great game, check it out";

    private GameManager _gameManager;
    private Modal _settingsModal;
    private bool _showSettings;
    private bool _showShare;

    private void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        // Built before the null check, so it may hold a null GameManager. It is used only from
        // OnGUI, which returns early in that case.
        _settingsModal = new Modal(_gameManager);
        if (_gameManager == null)
        {
            Application.LoadLevel("Loader");
        }
        else
        {
            _gameManager.audioManager.PlayMusic();
            _gameManager.State = GameState.Menu;
        }
    }

    private void Update()
    {
        if (_gameManager == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // The menu hides the ad banner on any frame where it finds it visible.
        if (_gameManager.adBanner != null && _gameManager.adBanner.Visible)
        {
            _gameManager.adBanner.Visible = false;
        }
    }

    private void ShareOnFacebook()
    {
        string msg = SHARE_MESSAGE;
        // The score template is used only once a high score exists; the plain message has no
        // placeholder, so the format argument is ignored.
        if (_gameManager.HighScore > 0) msg = SHARE_MESSAGE_WITH_SCORE;        
        if (FB.IsLoggedIn)
        {
            FB.Feed(string.Empty, SHARE_URL, "Parachute Plummet", string.Empty, string.Format(msg, _gameManager.HighScore));
        }
        else
        {
            // When not logged in, login runs first and the feed dialog opens from the login
            // callback, whatever the login result was.
            FB.Login(string.Empty, 
                delegate(FBResult result) {
					OnLoginComplete(result);
                    FB.Feed(string.Empty, SHARE_URL, "Parachute Plummet", string.Empty, string.Format(msg, _gameManager.HighScore));                
                }
            );
        }
    }

    private void ShareOnTwitter()
    {
        Application.OpenURL(@"http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(
                            string.Format("I've scored {0} playing Parachute Plummet, try and beat me{1}", _gameManager.HighScore, " #iOS, #Android, #WindowsPhone")
                            ) 
                            + "&amp;lang=" + WWW.EscapeURL("en"));
    }
    private void PlayGame()
    {
        Application.LoadLevel("InGame");
    }

    private void OnGUI()
    {
        if (_gameManager == null)
        {
            return;
        }
        GUI.matrix = Common.matrix;
        Common.DropShadowText(_gameManager.GameFont, new Rect(Common.virtualWidth / 2 - 200, 20, 400, 100),
                              "Highscore: " + _gameManager.HighScore,                              
                              60, "ffffff", "000000", true);
        
        // While settings is open, every button drawn until GUI.enabled is reset is disabled, so
        // the menu behind the modal cannot be clicked.
        GUI.enabled = !_showSettings;
        if (GUI.Button(new Rect(Common.virtualWidth / 2 - 100, Common.virtualHeight / 2 - 180, 200, 200), string.Empty, PlayButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();
            PlayGame();
        }

        if (GUI.Button(new Rect(Common.virtualWidth / 2 - 300, Common.virtualHeight / 2 - 130, 150, 150), string.Empty, LeaderBoardButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();
            Application.LoadLevel("LeaderBoard");
        }

        GUI.depth = -20;
        if (_showShare)
        {
            // ShowShare must be called on every OnGUI pass for the window to stay visible. The
            // close action clears the flag so the next pass stops drawing it.
            _settingsModal.ShowShare(ShareBackgroundStyle, ShareButtonStyle, ShareOnFacebook, ShareOnTwitter, () => {
                 _showShare = false;                
            });   
        }
        GUI.depth = 20;

        if (GUI.Button(new Rect(Common.virtualWidth / 2 + 190, Common.virtualHeight - 150, 100, 100), string.Empty, ShareButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();
            // The same button both opens and closes the share panel.
            _showShare = !_showShare;
        }


        if (GUI.Button(new Rect(Common.virtualWidth / 2 + 150, Common.virtualHeight / 2 - 130, 150, 150), string.Empty, SettingsButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();
            _showSettings = true;
            Analytics.gua.sendAppScreenHit("Settings");            
        }

        GUI.enabled = true;

        if (_showSettings)
        {
            // The Facebook button in settings toggles. A logged-in user is logged out, the
            // sign-out is reported and the player's data is cleared; otherwise login starts.
            _settingsModal.ShowSettings("Settings", 650, () => {
                if (!string.IsNullOrEmpty(FB.AccessToken) && FB.IsLoggedIn) {
                    FB.Logout();
                    Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Social);
                    Analytics.gua.addSocialNetwork("Facebook");
                    Analytics.gua.addSocialAction("Sign Out");
                    Analytics.gua.sendHit();
                    _gameManager.ClearPlayer();
                }   
                else {
                    FB.Login(string.Empty, OnLoginComplete);
                }
            }, () => {
                _showSettings = false;
            });            
        }
    }

    /// <summary>
    /// Runs only with a non-empty token and an active login. The first and last name are fetched
    /// and handed to GameManager.FbLogin when the Graph reply arrives, while the sign-in hit is
    /// sent at once.
    /// </summary>
    private void OnLoginComplete(FBResult result) {        
        if(FB.AccessToken != string.Empty && FB.IsLoggedIn) {            
            FB.API("me?fields=first_name,last_name", Facebook.HttpMethod.GET, (FBResult fbResult) => {
                _gameManager.FbLogin(fbResult);
            }, null);                        
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Social);
            Analytics.gua.addSocialNetwork("Facebook");
            Analytics.gua.addSocialAction("Sign In");
            Analytics.gua.sendHit();       
        }
    }
}
