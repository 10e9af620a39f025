/*
 * Reports the stored best score to the leaderboard, then opens the leaderboard.
 */
using UnityEngine;

public class LeadaerboardButton : MonoBehaviour
{
	public void OnClick()
	{
		Leaderboard.instance.reportScore(PlayerPrefs.GetInt("scoreBest"));
		Leaderboard.instance.showLeaderboard();
	}
}
