/*
 * One display row of a leaderboard: rank, profile id, shortened player name and score.
 */
using UnityEngine;

public class LeaderBoardItem {		

    public string ProfileId { get; set; }
	public int Pos { get; set; }
	public string Player { get; set; }
	public int Score { get; set; }
}
