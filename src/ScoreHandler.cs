using UnityEngine;

/// <summary>
/// The score of the game in play and the best score, kept in PlayerPrefs under "scoreBest".
/// </summary>
public class ScoreHandler : MonoBehaviour {
    public static ScoreHandler instance;
    public int score;
    public int highScore;

    void Awake() {
        instance = this;
        highScore = PlayerPrefs.GetInt("scoreBest");
    }

    public void increaseScore(int amount) {
        score += amount;
        if (score > highScore) {
            highScore = score;
            PlayerPrefs.SetInt("scoreBest", highScore);
        }
    }
}
