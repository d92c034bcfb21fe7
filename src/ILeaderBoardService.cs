/*
 * Defines the leaderboard service contract and the data it exchanges. ScoreBoard is the
 * deserialized reply, holding ranked rows and podium rows, and each row is a HighScore. Also holds
 * game-wide enums for board choice and game state.
 */
using BestHTTP;
using System;
using System.Collections.Generic;

public interface ILeaderBoardService
{       
    void SaveScore(string userId, int score, string firstName, string lastName, Action<HighScore> onComplete);    
    void LoadGlobalScores(List<LeaderBoardItem> leaderBoardList, List<LeaderBoardItem> podiumList, Action onLoaded, Action onError);
    void LoadFriendsScores(string fbUserId, string fbAccessToken, List<LeaderBoardItem> leaderBoardList, List<LeaderBoardItem> podiumList, Action onLoaded, Action onError);
    void GetScoreByFbId(string fbUserId, Action<HTTPResponse> onLoaded, Action<HTTPResponse> onError);
}

public enum LeaderBoardGroup { Friends, Global }
public enum GameState { Menu, Playing, GameOver, LeaderBoard }

/// <summary>
/// Json.NET fills this from the reply by matching JSON keys to the property names.
/// </summary>
public class ScoreBoard {
    public IList<HighScore> HighScores { get; set; }
    public IList<HighScore> Podium { get; set; }
}

/// <summary>
/// One row of the service's reply: position, Facebook id, names and score.
/// </summary>
public class HighScore {
    public int Pos { get; set; }
    public string FbId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public int Score { get; set; }
}
