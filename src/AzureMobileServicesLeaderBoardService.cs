/*
 * Stores and fetches leaderboard scores from a remote scoreboard table over HTTP using BestHTTP.
 * SaveScore posts one player's score as form fields. LoadGlobalScores and LoadFriendsScores send
 * GET requests whose query string picks the board, then fill two caller-owned lists from the JSON
 * reply. Every request carries the application key header, and results reach the caller through
 * callbacks instead of return values. Both load methods expect the same reply shape, a ScoreBoard
 * with HighScores and Podium rows, and turn each row into a LeaderBoardItem with a shortened
 * display name. GetScoreByFbId is required by the interface but throws.
 */
using BestHTTP;
using Facebook.MiniJSON;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AzureMobileServicesLeaderBoardService : MonoBehaviour, ILeaderBoardService
{
    /// <summary>
    /// Row count sent as the size parameter of the global query. The service decides how many rows
    /// it actually returns.
    /// </summary>
    private const int GLOBAL_SCORELIST_SIZE = 15;
    /// <summary>
    /// Only its HighScore is read, and it is sent as the score parameter of the global query.
    /// </summary>
    private readonly GameManager _gameManager;
    /// <summary>
    /// Base table address. The load methods swap in their own query string through UriBuilder.
    /// </summary>
    private Uri _uri = new Uri("https://scores-service.example/tables/Scoreboard");
    /// <summary>
    /// Sent as the X-ZUMO-APPLICATION header on every request this class makes.
    /// </summary>
    private string _appKey = "YOUR_APP_KEY";

    public AzureMobileServicesLeaderBoardService(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public void SaveScore(string userId, int score, string firstName, string lastName, Action<HighScore> onComplete)
    {        
        // Runs when the request finishes. On a transport exception it only logs, so onComplete is
        // not called on failure. On success the reply is parsed with MiniJSON into a dictionary
        // and only its "score" value is read; int.Parse throws if that value is missing or not a
        // whole number.
        var request = new HTTPRequest(_uri, HTTPMethods.Post, (req, resp) =>
        {            
            if (req.Exception != null)
            {                
                Debug.LogException(req.Exception);
            }
            else
            {
                if(onComplete == null) {
                    return;
                }                
                var data = Json.Deserialize(resp.DataAsText) as Dictionary<string, object>;
                onComplete(new HighScore(){
                    Score = int.Parse(data["score"].ToString())
                });
            }
        });

        // These go in the POST body as form fields, and the score is sent as text.
        request.AddField("FbId", userId);
        request.AddField("FirstName", firstName);
        request.AddField("LastName", lastName);
        request.AddField("Score", score.ToString());
        request.AddHeader("X-ZUMO-APPLICATION", _appKey);
        request.Send();
    }

    public void LoadGlobalScores(List<LeaderBoardItem> leaderBoardList, List<LeaderBoardItem> podiumList, Action onLoaded, Action onError)
    {
        string query;
        
        // Both branches send the same three parameters. Without a logged-in Facebook user, fbId is
        // left empty, giving for example "score=120&size=15&fbId=".
        if (!string.IsNullOrEmpty(FB.UserId) && FB.IsLoggedIn) 
        {            
            query = string.Format("score={0}&size={1}&fbId={2}", _gameManager.HighScore, GLOBAL_SCORELIST_SIZE, FB.UserId);
        }
        else 
        {
            query = string.Format("score={0}&size={1}&fbId=", _gameManager.HighScore, GLOBAL_SCORELIST_SIZE);
        } 

        // Setting Query replaces any query on _uri instead of appending to it.
        var uri = new UriBuilder(_uri) { Query = query}.Uri;
        var request = new HTTPRequest(uri, (req, resp) =>
        {            
            if (req.Exception == null)
            {                
                // The lists are cleared only after a successful reply, so on error the caller's
                // lists keep their previous rows.
                leaderBoardList.Clear();
                podiumList.Clear();                                                                                      
                var data = JsonConvert.DeserializeObject<ScoreBoard>(resp.DataAsText);                                
                // Player is the first name plus the initial of the last name, so first "Ann" and
                // last "Lee" give "Ann L.". With no last name the result is "Ann " with a trailing
                // space.
                leaderBoardList.AddRange(data.HighScores.Select(s => new LeaderBoardItem()
                                         {
                                            Pos = s.Pos,
                                            ProfileId = s.FbId,
                                            Player = string.Format("{0} {1}", s.FirstName, !string.IsNullOrEmpty(s.LastName) ? s.LastName.Substring(0, 1) + "." : string.Empty),
                                            Score = s.Score
                                         })                                         
                                        );  
                // Same mapping for the podium rows, which arrive in a separate array of the reply.
                podiumList.AddRange(data.Podium.Select(s => new LeaderBoardItem()
                                        {                                            
                                            Pos = s.Pos,
                                            ProfileId = s.FbId,
                                            Player = string.Format("{0} {1}", s.FirstName, !string.IsNullOrEmpty(s.LastName) ? s.LastName.Substring(0, 1) + "." : string.Empty),
                                            Score = s.Score
                                        })                                        
                                       );
                if (onLoaded != null) {
                    onLoaded();
                }
            }
            else
            {
                // Any transport exception goes only to onError, which gets no details about the
                // failure.
                if (onError != null) {
                    onError();            
                }
            }
        });

        request.AddHeader("X-ZUMO-APPLICATION", _appKey);
        request.Send();
    }

    public void LoadFriendsScores(string fbUserId, string fbAccessToken, List<LeaderBoardItem> leaderBoardList, List<LeaderBoardItem> podiumList, Action onLoaded, Action onError)
    {
        // Only the user id and access token are sent; no score or size parameter is added, unlike
        // the global query.
        var query = string.Format("fbId={0}&accessToken={1}", fbUserId, fbAccessToken);
        var uri = new UriBuilder(_uri) { Query = query }.Uri;
        var request = new HTTPRequest(uri, (req, resp) =>

        {
            if (req.Exception == null)
            {                
                // As in the global load, the lists are emptied only once a reply has arrived
                // without an exception.
                leaderBoardList.Clear();
                podiumList.Clear();                                                                                                         
                var data = JsonConvert.DeserializeObject<ScoreBoard>(resp.DataAsText);                                                
                leaderBoardList.AddRange(data.HighScores.Select(s => new LeaderBoardItem
                {                    
                    Pos = s.Pos,
                    ProfileId = s.FbId,
                    Player = string.Format("{0} {1}", s.FirstName, !string.IsNullOrEmpty(s.LastName) ? s.LastName.Substring(0, 1) + "." : string.Empty),
                    Score = s.Score
                })
                                         );    
                podiumList.AddRange(data.Podium.Select(s => new LeaderBoardItem()
                {                    
                    Pos = s.Pos,
                    ProfileId = s.FbId,
                    Player = string.Format("{0} {1}", s.FirstName, !string.IsNullOrEmpty(s.LastName) ? s.LastName.Substring(0, 1) + "." : string.Empty),
                    Score = s.Score
                })                                        
                                       );
                if (onLoaded != null) {
                    onLoaded();
                }  
            }
            else
            {
                if (onError != null)
                {
                    onError();
                }                
            }
        });

        request.AddHeader("X-ZUMO-APPLICATION", _appKey);
        request.Send();
    }

    /// <summary>
    /// Always throws NotSupportedException, so callers of the interface cannot use this method with
    /// this service.
    /// </summary>
    public void GetScoreByFbId(string fbUserId, Action<HTTPResponse> onLoaded, Action<HTTPResponse> onError){
        throw new NotSupportedException();
    }
    
}
