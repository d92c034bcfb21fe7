/*
 * Drives the leaderboard scene, which shows either the global board or the player's friends board
 * as a scrollable list plus a podium of top entries. Each load first fills the lists from a cache
 * entry for that group and shows a loading message. It then hands the lists to GameManager's
 * leaderboard service, whose success callback replaces the message and writes the lists back to
 * the cache. Friends scores need a social login; OnLoginComplete loads them and passes the user's
 * names to GameManager. The list rectangle computed in Start is shared by the drawing code and by
 * the touch test that scrolls the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using Facebook;
using SampleClassLibrary.Proxies;

public sealed class LeaderBoard : MonoBehaviour
{
    private const string DONE_MESSAGE = "";
    private const string LOADING_MESSAGE = "Loading..";
    private const string ERROR_MESSAGE = "Unable to load Scores";

    private GameManager _gameManager;
    private GameObject _podium;
    private LeaderBoardGroup _group;
    private List<LeaderBoardItem> _leaderBoard = new List<LeaderBoardItem>();
    private List<LeaderBoardItem> _podiumList = new List<LeaderBoardItem>();
    private string _message = string.Empty;
    private CacheService _cacheService;
    private Rect _listBounds;
    /// <summary>
    /// Scroll offset of the list, changed both by GUI.BeginScrollView and by touch drags in Update.
    /// </summary>
    private Vector2 scrollPosition = Vector2.zero;
    private GUIStyle _globalButtonStyle, _fbButtonStyle,
    listLeftStyle, listRightStyle, listYouStyle;

    public GUIStyle ReloadButtonStyle = new GUIStyle();
    public GUIStyle FbFriendsOffButtonStyle = new GUIStyle();
    public GUIStyle FbFriendsOnButtonStyle = new GUIStyle();
    public GUIStyle GlobalButtonOffStyle = new GUIStyle();
    public GUIStyle GlobalButtonOnStyle = new GUIStyle();

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();

        // Other scripts read this state; the banner callback, for example, only shows the ad in
        // Playing or GameOver.
        _gameManager.State = GameState.LeaderBoard;

        _globalButtonStyle = GlobalButtonOffStyle;
        _fbButtonStyle = FbFriendsOffButtonStyle;
        _podium = GameObject.Find("Podium");

        _cacheService = new CacheService();

        // Arriving from a toast starts a login first and resets the flag, so later visits take the
        // normal path. The board then loads from OnLoginComplete.
        if (_gameManager.LeaderboardFromToast)
        {
            FB.Login(string.Empty, OnLoginComplete);
            _gameManager.LeaderboardFromToast = false;
        }
        else
        {
            if (FB.AccessToken != string.Empty && FB.IsLoggedIn)
                LoadFriends();
            else
                LoadGlobal();
        }

        // The list starts at W/4 − 150 and spans W/2 + 300. With W = 720 that is x = 30 and
        // width = 660.
        var quarterWidth = (Common.virtualWidth / 4f);

        _listBounds.x = quarterWidth - 150f;

        //Create a scrollable list containing data at the middle quarter of the screen
        _listBounds.width = (quarterWidth * 3f + 150f) - _listBounds.x;
        // With H = 1280, the list starts at y = 715 and is 440 tall.
        _listBounds.y = Common.virtualHeight / 2f + 75f;
        _listBounds.height = Common.virtualHeight / 2f - 200f;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Menu");
        }

        /* Support scrolling the area which contains the Leaderboard Data
         * using the touch screen
         */
        if (Input.touchCount > 0)
        {
            //Only handles one finger scroll
            var touch = Input.touches[0];

            // Moving a finger upward inside the list increases the scroll offset.
            if (IsTouchInsideList(touch.position) && touch.phase == TouchPhase.Moved) scrollPosition.y += touch.deltaPosition.y;
        }

        // Hides the banner on every frame while this scene is open, so it stays hidden throughout.
        if (_gameManager.adBanner != null && _gameManager.adBanner.Visible)
        {
            _gameManager.adBanner.Visible = false;
        }
    }

    // Determines if list should be scrolled, if touch/click was inside list area.
    private bool IsTouchInsideList(Vector2 touchPos)
    {
        //Translate touch position to Screen coordinates
        var touchAbsolutePos = new Vector2(touchPos.x, Common.virtualHeight - touchPos.y);

        // Touch positions count y from the bottom, while GUI rectangles count it from the top,
        // hence the flip above before the test.
        return _listBounds.Contains(touchAbsolutePos);
    }

    void OnGUI()
    {
        // Applies Common.matrix to every rectangle drawn below; all of those rectangles are laid
        // out from Common.virtualWidth and virtualHeight.
        GUI.matrix = Common.matrix;

        //Create these GUI Styles lazily as _gameManager.GameFont will not be initialized on start event 
        //Create list styles
        listLeftStyle = new GUIStyle(_gameManager.GameFont) { alignment = TextAnchor.MiddleLeft };
        listRightStyle = new GUIStyle(_gameManager.GameFont) { alignment = TextAnchor.MiddleRight };
        listYouStyle = new GUIStyle(listLeftStyle);
        listYouStyle.normal.textColor = Common.HexToColor("358e17");

        if (_leaderBoard.Count > 0)
        {
            DrawLeaderBoard();
        }

        GUI.Label(new Rect(Common.virtualWidth / 2f - 200f, Common.virtualHeight / 2f - 150f, 400, 100), _message, _gameManager.GameFont);

        //if the exit button is pressed, exit to the main menu
        if (GUI.Button(new Rect(Common.virtualWidth - 110f, 10f, 100, 100), string.Empty, _gameManager.ExitButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();
            Application.LoadLevel("Menu");
        }

        //if the reload button is pressed, reload the leaderboard
        if (GUI.Button(new Rect(Common.virtualWidth - 110f, Common.virtualHeight - 110f, 100, 100), string.Empty, ReloadButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();

            // Reload drops the cache and every displayed entry before loading, so the podium
            // images start empty and the load below gets no stale cached rows.
            _cacheService.ClearCache();

            _leaderBoard.Clear();
            _podiumList.Clear();

            _podium.transform.GetComponentsInChildren<PodiumImage>().ToList().ForEach(e => e.Clear());

            if (_group == LeaderBoardGroup.Friends)
            {
                LoadFriends();
            }
            else
            {
                LoadGlobal();
            }
        }

        // Friends button: with no session it starts a login that asks for the email permission;
        // otherwise it loads friends directly.
        if (GUI.Button(new Rect(Common.virtualWidth / 4f - 150f, Common.virtualHeight / 2f - 50, 300, 100), string.Empty, _fbButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();

            if (FB.AccessToken == string.Empty || !FB.IsLoggedIn)
            {
                FB.Login("email", OnLoginComplete);
            }
            else
            {
                LoadFriends();
            }
        }

        if (GUI.Button(new Rect(Common.virtualWidth / 4f * 3f - 150f, Common.virtualHeight / 2f - 50, 300, 100), string.Empty, _globalButtonStyle))
        {
            _gameManager.audioManager.ButtonTapped();

            LoadGlobal();
        }
    }

    private void LoadGlobal()
    {
        _globalButtonStyle = GlobalButtonOnStyle;
        _fbButtonStyle = FbFriendsOffButtonStyle;
        
        // Cached entries are shown at once while the fresh request runs; with no cache entry, the
        // lists already on screen are kept.
        var leaderboard = Common.GetLeaderboardData("GlobalBoardCache");

        if (leaderboard != null)
        {
            _leaderBoard = leaderboard.LeaderBoardItems.ToList();
            _podiumList = leaderboard.PodiumItems.ToList();
        }

        _group = LeaderBoardGroup.Global;

        _message = LOADING_MESSAGE;

        // The success callback caches the same _leaderBoard and _podiumList objects that are
        // handed to the service here.
        _gameManager.leaderBoardService.LoadGlobalScores(_leaderBoard, _podiumList, () =>
        {
            LoadComplete();
            Common.SetLeaderboardData("GlobalBoardCache", new LeaderboardContainer() { LeaderBoardItems = _leaderBoard, PodiumItems = _podiumList });
        }, LoadError);
    }

    private void LoadFriends()
    {
        _globalButtonStyle = GlobalButtonOffStyle;
        _fbButtonStyle = FbFriendsOnButtonStyle;

        var leaderboard = Common.GetLeaderboardData("FriendsBoardCache");

        if (leaderboard != null)
        {
            _leaderBoard = leaderboard.LeaderBoardItems.ToList();
            _podiumList = leaderboard.PodiumItems.ToList();
        }

        _group = LeaderBoardGroup.Friends;

        _message = LOADING_MESSAGE;

        // Same flow as LoadGlobal, using the friends cache key and sending the user's id and
        // access token.
        _gameManager.leaderBoardService.LoadFriendsScores(FB.UserId, FB.AccessToken, _leaderBoard, _podiumList, () =>
        {
            LoadComplete();
            Common.SetLeaderboardData("FriendsBoardCache", new LeaderboardContainer() { LeaderBoardItems = _leaderBoard, PodiumItems = _podiumList });
        }, LoadError);
    }

    private void LoadComplete()
    {
        _message = DONE_MESSAGE;
    }

    private void LoadError()
    {
        _message = ERROR_MESSAGE;
    }

    private void DrawLeaderBoard()
    {
        var scrollingAreaWidth = (_listBounds.width - 20f); // Scrollbar width + spacing
        var rowHeight = 60;

        //Draw list and create a scrollable list view with a list that is 20px thinner than the scrollable area to make room for the scrollbar
        scrollPosition = GUI.BeginScrollView(
            _listBounds,
            scrollPosition,
            new Rect(0f, 0f, scrollingAreaWidth, _leaderBoard.Count * rowHeight));

        //Variable to help adjust for scrollbar when manually drawing the list
        var count = 0;

        // Iterates a snapshot, so a change to _leaderBoard during drawing cannot break the loop.
        // Rows are 60 tall, so 12 entries make content 720 tall that scrolls inside the list
        // rectangle.
        foreach (var model in _leaderBoard.ToList())
        {
            //Draw each item
            GUI.Label(new Rect(0, rowHeight * count, 80, rowHeight), model.Pos.ToString(), listLeftStyle);
            
            // The row whose player is "you", ignoring case and surrounding spaces, is drawn in the
            // highlight style.
            if (model.Player.Trim().Equals("you", StringComparison.OrdinalIgnoreCase))
            {
                GUI.Label(new Rect(100, rowHeight * count, scrollingAreaWidth - 100, rowHeight), model.Player, listYouStyle);
            }
            else
            {
                GUI.Label(new Rect(100, rowHeight * count, scrollingAreaWidth - 100, rowHeight), model.Player, listLeftStyle);
            }

            // The score is right-aligned in a 120-wide cell that ends 20 short of the content
            // width.
            GUI.Label(new Rect(scrollingAreaWidth - 140, rowHeight * count, 120, rowHeight), model.Score.ToString(), listRightStyle);
            count++;
        }

        GUI.EndScrollView(true);

        DrawPodium();
    }

    private void DrawPodium()
    {
        var podiums = _podium.transform.GetComponentsInChildren<PodiumImage>().ToList();

        for (int i = 0; i < podiums.Count; i++)
        {
            var podium = podiums[i];

            var profileId = string.Empty;

            // Podium child objects are named by their 1-based rank, so a child named 2 shows the
            // second podium entry; int.Parse throws on any other name.
            var index = int.Parse(podium.name) - 1;

            // With fewer podium entries than the rank, only the profile id is reset; name and
            // score keep their previous values.
            if (_podiumList.Count > index)
            {
                profileId = _podiumList[index].ProfileId;
                podium.Name = _podiumList[index].Player;
                podium.Score = _podiumList[index].Score;
            }

            podium.ProfileId = profileId;
        }
    }

    void OnLoginComplete(FBResult result)
    {
        // Continues only with a non-empty token and a logged-in session, so a cancelled or failed
        // login changes nothing.
        if (FB.AccessToken != string.Empty && FB.IsLoggedIn)
        {
            LoadFriends();

            //Get user's basic info
            FB.API("me?fields=first_name,last_name", HttpMethod.GET, fbResult =>
            {
                _gameManager.FbLogin(fbResult);

            });

            //Track user's FB logins
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Social);
            Analytics.gua.addSocialNetwork("Facebook");
            Analytics.gua.addSocialAction("Sign In");
            Analytics.gua.sendHit();
        }
    }
}

/// <summary>
/// Payload stored under each leaderboard cache key, pairing the list rows with the podium entries.
/// </summary>
public class LeaderboardContainer
{
    public IList<LeaderBoardItem> LeaderBoardItems { get; set; }

    public IList<LeaderBoardItem> PodiumItems { get; set; }
}
