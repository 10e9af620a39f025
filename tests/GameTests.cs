/*
 * Drives the whole game from xUnit: the constructor sends standard output into a StringWriter,
 * discards standard error, clears PlayerPrefs and launches the scene, so each test begins at the
 * main menu. Helpers wrap GameScene and Host calls into clicks, board setup and drags. Assertions
 * read the game's singletons (Grid, TetrimoSpawner, ScoreHandler, TutorialManager) and the
 * captured output lines tagged "[audio]", "[ads]", "[share]", "[url]" and "[leaderboard]". The
 * console, PlayerPrefs and those static instances are shared by every test, so parallel runs are
 * turned off. PlayerPrefs are cleared only in the constructor, so a Launch inside a test keeps
 * what that test has saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the scene that player/ builds, with PlayerPrefs cleared, and plays through
/// touches and clicks.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// Collects everything the game prints for one test. Tests search it for tagged lines, and
    /// clear its StringBuilder when they should only look at output from that point on.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // Set before Launch, which is the first call that starts the scene.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "block-puzzle-tests"));
        Console.SetOut(output);
        // Debug in UnityEngine writes to Console.Error, so this drops the player log and leaves
        // only the game's tagged lines in output.
        Console.SetError(TextWriter.Null);
        // Clears the best score, the tutorial flag, the audio setting and any saved game left by
        // an earlier test, because these would change what Launch shows.
        PlayerPrefs.DeleteAll();
        Launch();
    }

    public void Dispose() {
        // Points standard output back at the real console, with AutoFlush so later writes appear
        // without an explicit flush. Standard error is not restored.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    static void Launch() {
        // One Host.Step after the launch lets a frame run before a test looks at the scene.
        GameScene.Launch();
        Host.Step();
    }

    static void Click(string name) {
        // GameScene.Click returns false when no active button has that name, and the assertion
        // message names the missing button. The 30 steps that follow are half a second of game
        // time, because Time.deltaTime is fixed at 1/60 s.
        Assert.True(GameScene.Click(name), "no active button " + name);
        Host.Step(30);
    }

    static void PlayWithoutTutorial() {
        // The flag has to be set before Play is clicked. Otherwise the first game opens the
        // tutorial, which TutorialOnFirstGameOnly relies on.
        PlayerPrefs.SetInt("TUTORIALCOMPLETED", 1);
        Click("Play");
    }

    static void Offer(params string[] names) {
        // Empties the three slots, then spawns the named shapes from Resources under "Tetrimos/".
        // Tests pass null for the slots they leave unused.
        TetrimoSpawner.instance.Reset(false);
        TetrimoSpawner.instance.SpawnNewTetrimos(names.Select(n => Resources.Load<Tetrimo>("Tetrimos/" + n)).ToArray(), false);
    }

    static GridPiece Cell(int row, int column) {
        // The board is read row by row, 10 cells to a row. For example, row 4, column 2 is index
        // 42.
        return Grid.instance.gridPieces[row * 10 + column];
    }

    static void Fill(Func<int, int, bool> filled) {
        // Sets every one of the 100 cells, so cells the predicate rejects are emptied. For
        // example, i = 37 is row 3, column 7.
        for (int i = 0; i < 100; i++) {
            Cell(i / 10, i % 10).SetFilled(filled(i / 10, i % 10));
        }
    }

    static int FilledCount() {
        return Grid.instance.gridPieces.Count(p => p.isFilled);
    }

    static bool Active(string name) {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
    }

    static string[] Texts() {
        return UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    }

    bool BannerShown() {
        // LastIndexOf gives -1 when a line is missing. With neither line the result is -1 > -1,
        // which is false. With only "shown" it is true. When "hidden" comes after the last "shown"
        // it is false.
        return output.ToString().LastIndexOf("[ads] banner shown") > output.ToString().LastIndexOf("[ads] banner hidden");
    }

    [Fact]
    public void LaunchShowsMainMenu_PlayStartsNewBoard() {
        Assert.True(Active("MainMenu"));
        Assert.False(Active("InGame"));
        PlayWithoutTutorial();
        Assert.False(Active("MainMenu"));
        Assert.True(Active("InGame"));
        Assert.Equal(BramerexGameManager.GameState.playing, BramerexGameManager.instance.gameState);
        Assert.Equal(0, FilledCount());
        Assert.All(TetrimoSpawner.instance.spawnedTetrimos, t => Assert.True(t != null));
    }

    [Fact]
    public void DragPreviewsThenPlaces_DropOffBoardSlidesBack() {
        PlayWithoutTutorial();
        // Slot 0 holds a two-cell horizontal shape. Dropping it at row 4, column 2 covers (4,2)
        // and (4,3).
        Offer("Horizontal x2", "Square x1", null);
        bool previewed = false;
        // The lambda records whether both target cells show the preview. After the drop, the
        // preview must be gone and the cells filled.
        GameScene.Drag(0, 4, 2, () => previewed = Cell(4, 2).blockShader.enabled && Cell(4, 3).blockShader.enabled);
        Assert.True(previewed);
        Assert.True(Cell(4, 2).isFilled && Cell(4, 3).isFilled);
        Assert.Equal("Horizontal x2", Cell(4, 2).tetrimoPieceThatFillsMeName);
        Assert.False(Cell(4, 2).blockShader.enabled);
        Assert.Null(TetrimoSpawner.instance.spawnedTetrimos[0]);
        Assert.Contains("[audio] placement", output.ToString());

        // Column 12 lies beyond the 10-column board, so the drop is refused. After 30 steps the
        // square must be back at its spawn point, and the board must still hold only the first two
        // cells.
        GameScene.Drag(1, 12, 0);
        Host.Step(30);
        Vector2 back = TetrimoSpawner.instance.spawnedTetrimos[1].transform.position;
        Assert.True(Vector2.Distance(back, TetrimoSpawner.instance.tetrimoSpawnPoints[1].transform.position) < 0.001f);
        Assert.Equal(2, FilledCount());
        Assert.Contains("[audio] failed", output.ToString());
    }

    [Fact]
    public void DragKeepsFingerToShapeOffset() {
        PlayWithoutTutorial();
        Offer("Horizontal x2", null, null);
        Vector3 secondPiece = TetrimoSpawner.instance.spawnedTetrimos[0].tetrimoPieces[1].transform.position;
        // The touch begins on the shape's second block, not its first.
        Host.Touch(0, TouchPhase.Began, Camera.main.WorldToScreenPoint(secondPiece));
        Host.Step();
        Vector3 target = Camera.main.WorldToScreenPoint(Cell(4, 3).transform.position);
        Host.Touch(0, TouchPhase.Moved, target);
        Host.Step();
        // The finger is released over (4,3). Filling (4,2) as well shows that the grabbed second
        // block, not the shape's first block, lands under the finger.
        Host.Touch(0, TouchPhase.Ended, target);
        Host.Step();
        Assert.True(Cell(4, 2).isFilled && Cell(4, 3).isFilled);
    }

    [Fact]
    public void DropOnTakenCellIsRefused() {
        PlayWithoutTutorial();
        Offer("Horizontal x2", null, null);
        Cell(3, 4).SetFilled(true);
        // The pair would cover (3,3) and the pre-filled (3,4), so the drop is refused and the
        // shape stays in slot 0.
        GameScene.Drag(0, 3, 3);
        Assert.False(Cell(3, 3).isFilled);
        Assert.Equal(1, FilledCount());
        Assert.True(TetrimoSpawner.instance.spawnedTetrimos[0] != null);
    }

    [Fact]
    public void FullRowClears_ScoreCountsUp_BestScoreKept() {
        PlayWithoutTutorial();
        Offer("Square x1", "Square x1", null);
        // Fills row 0 except column 9, so a one-cell square at (0,9) completes the row. All 10
        // cells clear and the score becomes 10.
        Fill((r, c) => r == 0 && c != 9);
        GameScene.Drag(0, 0, 9);
        Assert.Equal(0, FilledCount());
        Assert.Equal(10, ScoreHandler.instance.score);
        Assert.Contains("[audio] line", output.ToString());
        // One second of game time passes before the score texts are checked.
        Host.Step(60);
        Assert.Contains("Score 10", Texts());
        Assert.Contains("Best 10", Texts());
        Assert.Equal(10, PlayerPrefs.GetInt("scoreBest"));
        // After a relaunch, the best score must be read back from the "scoreBest" pref.
        Launch();
        Assert.Equal(10, ScoreHandler.instance.highScore);

        // Rebuilds the grid with 3 rows to check that clearing a full row also works when the row
        // count differs.
        Grid.instance.rowsCount = 3;
        Grid.instance.GenerateGrid();
        Grid.instance.rows[2].gridPieces.ToList().ForEach(p => p.SetFilled(true));
        Grid.instance.CleanCompletedRowsAndColumns();
        Assert.Equal(0, FilledCount());
    }

    [Fact]
    public void RowAndColumnClearedTogetherScore20() {
        PlayWithoutTutorial();
        Offer("Square x1", "Square x1", null);
        // Fills row 2 and column 7 except the cell where they cross, 9 + 9 = 18 cells. (9,0) lies
        // on neither line.
        Fill((r, c) => (r == 2 || c == 7) && !(r == 2 && c == 7));
        Cell(9, 0).SetFilled(true);
        GameScene.Drag(0, 2, 7);
        // One square completes both lines, which clears 19 cells at 10 points a line. Only (9,0)
        // remains.
        Assert.Equal(20, ScoreHandler.instance.score);
        Assert.Equal(1, FilledCount());
    }

    [Fact]
    public void NewSetOfThreeAfterAllUsed() {
        PlayWithoutTutorial();
        Offer("Square x1", "Square x1", "Square x1");
        GameScene.Drag(0, 0, 0);
        GameScene.Drag(1, 5, 5);
        // While one slot is still full, no new set is due.
        Assert.False(TetrimoSpawner.instance.HasToSpawnNewTetrimos());
        GameScene.Drag(2, 9, 9);
        // One step after the third placement is enough for all three slots to be refilled. The
        // one-cell squares complete no line, so 3 cells stay filled.
        Host.Step();
        Assert.All(TetrimoSpawner.instance.spawnedTetrimos, t => Assert.True(t != null));
        Assert.Equal(3, FilledCount());
    }

    [Fact]
    public void GameOverWhenNothingFits_DimsStopsInputShowsPopup() {
        PlayWithoutTutorial();
        Offer("Square x3", "Square x1", "Square x1");
        // Blocks rows 2, 5 and 8 at columns 2, 5 and 8. Every run of three rows or columns
        // contains one of them, so no 3x3 area is free for the big square.
        Fill((r, c) => r % 3 == 2 && c % 3 == 2);
        GameScene.Drag(1, 0, 0);
        Tetrimo big = TetrimoSpawner.instance.spawnedTetrimos[0], small = TetrimoSpawner.instance.spawnedTetrimos[2];
        Assert.Equal(BramerexGameManager.GameState.playing, BramerexGameManager.instance.gameState);
        // A shape that fits nowhere is dimmed to alpha 0.5, while one that still fits stays at 1.
        Assert.Equal(0.5f, big.tetrimoPieces[0].spriteRenderer.color.a);
        Assert.Equal(1f, small.tetrimoPieces[0].spriteRenderer.color.a);

        // This places the last small square. Only the unplaceable big square is left, so the game
        // ends.
        GameScene.Drag(2, 0, 1);
        Assert.Equal(BramerexGameManager.GameState.gameover, BramerexGameManager.instance.gameState);
        bool moved = false;
        // The lambda checks whether the big square leaves its spawn point during the drag. In game
        // over it must not move.
        GameScene.Drag(0, 0, 2, () => moved = Vector2.Distance(big.transform.position, big.assignedSpawnPoint.transform.position) > 0);
        Assert.False(moved);
        Host.Step(70);
        Assert.True(Active("GameOverPopup"));
        // After game over, no saved game is left for the next launch.
        Assert.False(GameStateSerializer.HasToResumeGameState);
    }

    [Fact]
    public void SavedAfterMove_ResumedExactlyOnNextLaunch_RestartDropsIt() {
        PlayWithoutTutorial();
        Offer("L Left - Up x3", "Vertical x2", "Square x1");
        GameScene.Drag(0, 3, 3);
        // Adds 30 points directly, which the resumed score must match.
        ScoreHandler.instance.increaseScore(30);
        GameScene.Drag(1, 7, 0);
        string[] cells = Grid.instance.GetCurrentGridConfiguration().Select(c => c.ToString()).ToArray();

        Launch();
        // A plain Play is enough here because the tutorial flag set earlier in this test survives
        // the relaunch.
        Click("Play");
        Assert.Equal(cells, Grid.instance.GetCurrentGridConfiguration().Select(c => c.ToString()).ToArray());
        // Used slots come back empty and the unused square keeps its slot.
        Assert.Equal(new[] { "-", "-", "Square x1" }, TetrimoSpawner.instance.spawnedTetrimos.Select(t => t == null ? "-" : t.name));
        Assert.Equal(30, ScoreHandler.instance.score);

        Click("Pause");
        Click("PauseRestart");
        Assert.False(GameStateSerializer.HasToResumeGameState);
        Assert.Equal(0, FilledCount());
    }

    [Fact]
    public void PauseResume_RestartShowsInterstitialOnlyMidGame_HomeReloads() {
        PlayWithoutTutorial();
        Click("Pause");
        Assert.True(Active("PausePopup"));
        Click("Resume");
        Assert.False(Active("PausePopup"));
        Click("Pause");
        Click("PauseRestart");
        // Restarting from pause mid-game must show, destroy and reload an interstitial, printed as
        // three consecutive lines.
        Assert.Contains("[ads] interstitial shown\n[ads] interstitial destroyed\n[ads] interstitial loaded", output.ToString());

        // Starts the game-over coroutine directly (argument 0) so that the game-over popup's
        // Restart can be tested.
        BramerexGameManager.instance.StartCoroutine(BramerexGameManager.instance.GameOver(0));
        Host.Step(30);
        output.GetStringBuilder().Clear();
        Click("Restart");
        Assert.DoesNotContain("interstitial shown", output.ToString());
        Assert.False(Active("GameOverPopup"));

        Grid before = Grid.instance;
        Click("Pause");
        Click("PauseHome");
        Assert.True(Active("MainMenu"));
        // Going home reloads the scene. The old Grid compares equal to null, while a new instance
        // has been created.
        Assert.True(before == null && Grid.instance != null);
    }

    [Fact]
    public void TutorialOnFirstGameOnly_ThroughBothTutorials() {
        // No tutorial flag is set, so this first Play starts the tutorial. The shapes it replaces
        // are kept in latestTetrimoSpawnerConfiguration.
        Click("Play");
        Tetrimo[] real = TutorialManager.instance.latestTetrimoSpawnerConfiguration;
        Assert.True(TutorialManager.instance.isShowingTutorial);
        Assert.True(Active("TutorialHand"));
        Assert.False(BannerShown());
        // The tutorial prepares row 5 with (5,3) lit as the target, and leaves slot 0 empty.
        Assert.True(Cell(5, 3).graphicWhenIlluminated.enabled && Cell(5, 0).isFilled);
        Assert.Null(TetrimoSpawner.instance.spawnedTetrimos[0]);
        Canvas inGame = GUIManager.instance.inGameGUI.GetComponent<Canvas>();
        // While the tutorial runs, the in-game canvas sorts at 0. It must be back at 5 when the
        // tutorial ends.
        Assert.Equal(0, inGame.sortingOrder);
        bool handShown = true;
        // The hand must hide while a shape is held. The drop completes row 5, so the board ends
        // empty.
        GameScene.Drag(1, 5, 3, () => handShown = Active("TutorialHand"));
        Assert.False(handShown);
        Assert.Equal(0, FilledCount());
        Host.Step(70);
        Assert.True(Active("RowCompleted"));
        Click("Next");
        Assert.False(Active("RowCompleted"));
        // In the column stage, slot 1 sorts below the tutorial shadow until slot 0 has been
        // placed. After that it regains its original order.
        Assert.True(TetrimoSpawner.instance.spawnedTetrimos[1].SortingOrder < TutorialManager.instance.tutorialShadow.SortingOrder);
        GameScene.Drag(0, 2, 6);
        Assert.Equal(TetrimoSpawner.instance.spawnedTetrimos[1].originalSortingOrder, TetrimoSpawner.instance.spawnedTetrimos[1].SortingOrder);
        GameScene.Drag(1, 7, 6);
        Host.Step(70);
        Assert.True(Active("ColumnCompleted"));
        Click("Next");
        Assert.False(TutorialManager.instance.isShowingTutorial);
        Assert.False(Active("TutorialDisplay"));
        // When the tutorial ends, the saved real shapes are back in the slots and active, the
        // board is empty and the banner is shown.
        Assert.Equal(real, TetrimoSpawner.instance.spawnedTetrimos);
        Assert.All(real, t => Assert.True(t.gameObject.activeSelf));
        Assert.Equal(0, FilledCount());
        Assert.True(BannerShown());
        Assert.Equal(5, inGame.sortingOrder);

        // The tutorial flag survives the relaunch, so a second first Play skips the tutorial.
        Launch();
        Click("Play");
        Assert.False(TutorialManager.instance.isShowingTutorial);
    }

    [Fact]
    public void TutorialRefusesUnlitCellsAndOtherSlots_SkipEndsIt() {
        Click("Play");
        Tetrimo[] real = TutorialManager.instance.latestTetrimoSpawnerConfiguration;
        // (0,0) is not lit, so the drop is refused and the shape stays in its slot.
        GameScene.Drag(1, 0, 0);
        Assert.False(Cell(0, 0).isFilled);
        Assert.True(TetrimoSpawner.instance.spawnedTetrimos[1] != null);
        Click("Skip");
        Assert.False(TutorialManager.instance.isShowingTutorial);
        Assert.Equal(real, TetrimoSpawner.instance.spawnedTetrimos);

        // Reopens a tutorial stage directly, where only slot 0 may be placed and slot 1 is
        // refused.
        TutorialManager.instance.Show(1, 0);
        GameScene.Drag(1, 2, 6);
        Assert.False(Cell(2, 6).isFilled);
        GameScene.Drag(0, 2, 6);
        Assert.True(Cell(2, 6).isFilled && Cell(3, 6).isFilled);
    }

    [Fact]
    public void SoundOffKeptAndMutesMusic_MusicSurvivesReload() {
        Click("Sound");
        Assert.False(SoundsManager.audioEnabled);
        // The setting is stored as the string "0", not as an int.
        Assert.Equal("0", PlayerPrefs.GetString("audioEnabled"));
        Assert.Contains("[audio] music muted", output.ToString());
        PlayWithoutTutorial();
        Offer("Square x1", null, null);
        output.GetStringBuilder().Clear();
        GameScene.Drag(0, 0, 0);
        // With sound off, a placement prints no audio line at all.
        Assert.DoesNotContain("[audio]", output.ToString());

        BackgroundMusic music = BackgroundMusic.instance;
        Click("Pause");
        Click("PauseHome");
        // Going home keeps the same music object, and the reload does not add a second one.
        Assert.Same(music, BackgroundMusic.instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BackgroundMusic>());
        Launch();
        Assert.False(SoundsManager.audioEnabled);
        Click("Settings");
        // A relaunch keeps sound off. Switching it on in Settings unmutes the music.
        Click("SettingsSound");
        Assert.True(SoundsManager.audioEnabled);
        Assert.Contains("[audio] music unmuted", output.ToString());
    }

    [Fact]
    public void BannerInGame_RewardedVideo_DisableAdsKept() {
        PlayWithoutTutorial();
        Assert.True(BannerShown());
        CAdMobManager.s_oAdMobManager.RequestRewardBasedVideo();
        CAdMobManager.s_oAdMobManager.ShowRewardBasedVideo();
        Assert.Contains("[ads] rewarded video shown", output.ToString());
        // Disabling ads must persist across the relaunch. Output is cleared after Launch, so only
        // the new game's lines are checked for banner messages.
        CAdMobManager.s_oAdMobManager.DisableAds();
        Launch();
        output.GetStringBuilder().Clear();
        PlayWithoutTutorial();
        Assert.DoesNotContain("banner", output.ToString());
    }

    [Fact]
    public void ShareHandsScreenshotAndText() {
        PlayWithoutTutorial();
        BramerexGameManager.instance.StartCoroutine(BramerexGameManager.instance.GameOver(0));
        Host.Step(30);
        // ShareSheet.Share throws when the file is missing, so the screenshot must already be
        // written under persistentDataPath when Share is reached.
        Click("Share");
        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        Assert.Contains("[share] Download now on the appstore! " + path, output.ToString());
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void LeaderboardReportsBestScore_RateOpensStore() {
        // The pref is set without a relaunch, so the leaderboard must read the best score when it
        // is clicked.
        PlayerPrefs.SetInt("scoreBest", 40);
        Click("Leaderboard");
        Click("Rate");
        Assert.Contains("[leaderboard] best-scores reported 40\n[leaderboard] shown: best-scores 40", output.ToString());
        Assert.Contains("[url] market://details?id=com.example.blockpuzzle", output.ToString());
    }

    [Fact]
    public void SocialButtons_ReviewHidesPanelWhileHeld_SettingsOpenClose() {
        foreach (string button in new[] { "Facebook", "Twitter", "Email" }) {
            Click(button);
        }
        // The three links must be opened in the order the buttons were clicked.
        Assert.Equal(new[] { "[url] https://www.facebook.com/example", "[url] https://twitter.com/example", "[url] mailto:support@example.com" },
            output.ToString().Split('\n').Where(l => l.StartsWith("[url]")));
        Click("Settings");
        Assert.True(Active("SettingsWindow"));
        Click("SettingsClose");
        Assert.False(Active("SettingsWindow"));

        PlayWithoutTutorial();
        BramerexGameManager.instance.StartCoroutine(BramerexGameManager.instance.GameOver(0));
        Host.Step(30);
        bool panelHidden = false;
        // Press holds the Review button while the lambda records whether Panel is hidden. After
        // release, Panel must be shown again.
        Assert.True(GameScene.Press("Review", () => panelHidden = !Active("Panel")));
        Assert.True(panelHidden && Active("Panel"));
    }
}
