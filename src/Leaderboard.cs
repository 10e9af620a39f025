/*
 * Holds the leaderboard ID and passes scores and the leaderboard view to Unity's Social API.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour {
    public static Leaderboard instance;
    public string leaderboardID;

    void Awake() {
        instance = this;
    }

    public void reportScore(int score) {
        // The callback only logs whether the report succeeded.
        Social.ReportScore(score, leaderboardID, success => Debug.Log("Score reported: " + success));
    }

    public void showLeaderboard() {
        Social.ShowLeaderboardUI();
    }
}
