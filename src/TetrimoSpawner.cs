using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers shapes in the spawn slots; spawnedTetrimos has one entry per slot, null for an empty one.
/// </summary>
public class TetrimoSpawner : MonoBehaviour {
    public static TetrimoSpawner instance;
    public TetrimoSpawnPoint[] tetrimoSpawnPoints;
    public Tetrimo[] spawnedTetrimos;
    public List<Tetrimo> tetrimoPrefabs;

    void Awake() {
        instance = this;
        spawnedTetrimos = new Tetrimo[tetrimoSpawnPoints.Length];
    }

    public Tetrimo[] GetRandomTetrimos(int count) {
        Tetrimo[] tetrimos = new Tetrimo[count];
        for (int i = 0; i < count; i++) {
            tetrimos[i] = tetrimoPrefabs[Random.Range(0, tetrimoPrefabs.Count)];
        }
        return tetrimos;
    }

    /// <summary>
    /// Fills every slot with a copy of the array's shape, or empties it for null; the shapes that
    /// were there are left alone. A copy keeps its prefab's name, which is what the game saves.
    /// </summary>
    public void SpawnNewTetrimos(Tetrimo[] tetrimos, bool checkGameOver) {
        for (int i = 0; i < tetrimoSpawnPoints.Length; i++) {
            Tetrimo spawned = null;
            if (tetrimos[i] != null) {
                spawned = Instantiate(tetrimos[i]);
                spawned.name = tetrimos[i].name;
                spawned.transform.position = tetrimoSpawnPoints[i].transform.position;
                spawned.assignedSpawnPoint = tetrimoSpawnPoints[i];
            }
            tetrimoSpawnPoints[i].assignedTetrimo = spawned;
            spawnedTetrimos[i] = spawned;
        }
        if (checkGameOver && Grid.instance.IsGameOver()) {
            StartCoroutine(BramerexGameManager.instance.GameOver(1f));
        }
    }

    public Tetrimo[] GetCurrentSpawnedTetrimos() {
        return (Tetrimo[])spawnedTetrimos.Clone();
    }

    public bool HasToSpawnNewTetrimos() {
        foreach (Tetrimo tetrimo in spawnedTetrimos) {
            if (tetrimo != null) {
                return false;
            }
        }
        return true;
    }

    public void Reset(bool spawnRandomTetrimos) {
        foreach (Tetrimo tetrimo in spawnedTetrimos) {
            if (tetrimo != null) {
                Destroy(tetrimo.gameObject);
            }
        }
        SpawnNewTetrimos(spawnRandomTetrimos ? GetRandomTetrimos(tetrimoSpawnPoints.Length) : new Tetrimo[tetrimoSpawnPoints.Length], false);
    }

    /// <summary>
    /// Offers a new random set; InputHandler skips the game-over check while a refill is pending, so
    /// it is done here, and the state is saved again with the new shapes.
    /// </summary>
    public IEnumerator TetrimoSpawnRoutine(bool checkGameOver, bool saveState) {
        yield return null;
        SpawnNewTetrimos(GetRandomTetrimos(tetrimoSpawnPoints.Length), checkGameOver);
        if (saveState && !TutorialManager.instance.isShowingTutorial) {
            GameStateSerializer.SaveCurrentState(Grid.instance, this, ScoreHandler.instance);
        }
    }
}
