using System.Linq;
using UnityEngine;

/// <summary>
/// Saves the game in play to PlayerPrefs after every move, and loads it back when the game resumes.
/// </summary>
public static class GameStateSerializer {
    const string gridKey = "savedGrid";
    const string tetrimosKey = "savedTetrimos";
    const string scoreKey = "savedScore";
    const string hasToResumeKey = "hasToResumeGameState";
    const string separator = "|";

    public static bool HasToResumeGameState {
        get { return PlayerPrefs.GetInt(hasToResumeKey) == 1; }
        set { PlayerPrefs.SetInt(hasToResumeKey, value ? 1 : 0); }
    }

    public static void SaveCurrentState(Grid grid, TetrimoSpawner spawner, ScoreHandler scoreHandler) {
        PlayerPrefs.SetString(gridKey, string.Join(separator, grid.GetCurrentGridConfiguration().Select(c => c.ToString())));
        PlayerPrefs.SetString(tetrimosKey, string.Join(separator, spawner.GetCurrentSpawnedTetrimos().Select(t => t == null ? "none" : t.name)));
        PlayerPrefs.SetInt(scoreKey, scoreHandler.score);
        HasToResumeGameState = true;
    }

    /// <summary>
    /// Empty slots are saved as "none", which no shape in Resources/Tetrimos is named, so they load
    /// as null.
    /// </summary>
    public static void LoadSavedState(Grid grid, TetrimoSpawner spawner, ScoreHandler scoreHandler) {
        grid.SetGridByConfiguration(PlayerPrefs.GetString(gridKey).Split(separator).Select(text => {
            GridPieceConfiguration configuration = new GridPieceConfiguration(",");
            configuration.FromString(text);
            return configuration;
        }).ToArray());
        spawner.SpawnNewTetrimos(PlayerPrefs.GetString(tetrimosKey).Split(separator).Select(name => Resources.Load<Tetrimo>("Tetrimos/" + name)).ToArray(), true);
        scoreHandler.score = PlayerPrefs.GetInt(scoreKey);
    }
}
