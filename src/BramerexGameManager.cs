using System.Collections;
using UnityEngine;

public class BramerexGameManager : MonoBehaviour {
    public enum GameState { menu, playing, gameover }

    public static BramerexGameManager instance;
    public GameState gameState;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Resumes the saved game when there is one, else starts on a clear grid with score 0. The
    /// first-run tutorial then shows over it if it never appeared.
    /// </summary>
    public void StartGame(bool startWithRandomTetrimos, bool particularlyNewGame) {
        gameState = GameState.playing;
        GUIManager.instance.ShowInGameGUI();
        CAdMobManager.s_oAdMobManager.showBanner();
        if (particularlyNewGame) {
            StartCoroutine(GUIManager.instance.inGameGUI.gameOverPopup.OutCallHide());
            StartCoroutine(GUIManager.instance.inGameGUI.pausePopup.OutCallHide());
        }
        if (GameStateSerializer.HasToResumeGameState) {
            GameStateSerializer.LoadSavedState(Grid.instance, TetrimoSpawner.instance, ScoreHandler.instance);
        } else {
            Grid.instance.ClearGrid();
            ScoreHandler.instance.score = 0;
            TetrimoSpawner.instance.Reset(startWithRandomTetrimos);
        }
        TutorialManager.instance.ShowIfNeverAppeared();
    }

    /// <summary>
    /// Input stops at once; after the delay the saved game is dropped and the popup shows.
    /// </summary>
    public IEnumerator GameOver(float delay) {
        gameState = GameState.gameover;
        yield return new WaitForSeconds(delay);
        GameStateSerializer.HasToResumeGameState = false;
        yield return GUIManager.instance.inGameGUI.gameOverPopup.Show();
    }
}
