/*
 * Opens the platform's leaderboard screen through Unity's Social API.
 */
using UnityEngine;

public class LeaderboardManager : MonoSingleton<LeaderboardManager>
{
	public void ShowLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}
}
