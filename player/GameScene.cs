/*
 * Builds the Game scene in code when Host loads it, and drives it with synthetic input. Build
 * creates the camera, the 10 × 10 grid, three spawn slots, the shape prefabs, the managers and the
 * GUI, and last the tutorial, which looks up shapes by the names MakeTetrimos gave them. Shapes
 * and effect prefabs are registered with Host by name, and the "Tetrimos/" names are the paths
 * GameStateSerializer loads saved slots from. Drag, Click and Press reach the running scene
 * through Grid, TetrimoSpawner and lookup by object name, so button names must stay distinct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityLibrary;

/// <summary>
/// The host's part: builds in code the scene that Unity would load (objects, components, wired
/// fields, prefabs and Resources assets), and turns commands into touches and clicks.
/// </summary>
public static class GameScene {
    public const string Name = "Game";
    // Cells step by half of the 0.8 collider x 1.25, plus the 0.1 gap; the board is centred here.
    const float step = 0.6f;
    /// <summary>
    /// Shared with MakeStep, which places the tutorial hand relative to it, so the board and the
    /// hand move together only through this value.
    /// </summary>
    static readonly Vector3 boardCentre = new Vector3(0, 1.5f, 0);

    public static void Launch() {
        Host.LoadScene(Name, Build);
    }

    static void Build() {
        // An orthographic size of 8 shows 16 world units vertically, from y -8 to 8, which holds
        // the board centred at y 1.5 and the slots at y -3.5.
        Make<Camera>("Main Camera").orthographicSize = 8;
        Sprite pieceSprite = new Sprite("piece1");
        Host.Register("piece1", pieceSprite);
        BuildResources();

        GameObject piecePrefab = Make("GridPiece");
        piecePrefab.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        GridPiece gridPiece = piecePrefab.AddComponent<GridPiece>();
        // Three disabled renderers, sorted 1 to 3, are the cell's filled, lit and preview
        // graphics; Program.Screen reads their enabled flags to draw #, * and +.
        gridPiece.graphicWhenFilled = MakeRenderer("Filled", piecePrefab, 1, false);
        gridPiece.graphicWhenIlluminated = MakeRenderer("Lit", piecePrefab, 2, false);
        gridPiece.blockShader = MakeRenderer("Preview", piecePrefab, 3, false);
        Make<SpriteMask>("Mask", piecePrefab);
        Host.Prefab(piecePrefab);
        Grid grid = Make<Grid>("Grid");
        grid.transform.position = boardCentre;
        Make<GridPiecesContainer>("GridPiecesContainer", grid.gameObject);
        // Ten by ten matches the 100 booleans Cells builds and the 10-wide rows Program.Screen
        // prints.
        grid.rowsCount = grid.columnsCount = 10;
        grid.distanceBetweenGroundPieces = 0.1f;
        grid.gridPiece = gridPiece;

        TetrimoSpawner spawner = Make<TetrimoSpawner>("TetrimoSpawner");
        spawner.tetrimoPrefabs = MakeTetrimos(pieceSprite);
        spawner.tetrimoSpawnPoints = new TetrimoSpawnPoint[3];
        // The slots sit 3.3 apart at x -3.3, 0 and 3.3, below the board; their index is the slot
        // number that Drag and the drag command take.
        for (int i = 0; i < 3; i++) {
            SpriteRenderer slot = MakeRenderer("SpawnPoint" + i, spawner.gameObject, 20, true);
            slot.transform.position = new Vector3(-3.3f + 3.3f * i, -3.5f, 0);
            slot.gameObject.AddComponent<BoxCollider2D>();
            spawner.tetrimoSpawnPoints[i] = slot.gameObject.AddComponent<TetrimoSpawnPoint>();
        }

        GameObject managers = Make("Managers");
        managers.AddComponent<InputHandler>();
        managers.AddComponent<ScoreHandler>();
        managers.AddComponent<BramerexGameManager>();
        SoundsManager sounds = managers.AddComponent<SoundsManager>();
        sounds.audioSource = managers.AddComponent<AudioSource>();
        sounds.buttonSound = new AudioClip("click");
        sounds.lineCompletedSound = new AudioClip("line");
        sounds.tetrimoPlacementSound = new AudioClip("placement");
        sounds.moveFailedSound = new AudioClip("failed");
        CAdMobManager ads = managers.AddComponent<CAdMobManager>();
        ads.BannerID = "test-banner";
        ads.InterstitialID = "test-interstitial";
        ads.VedioID = "test-rewarded-video";
        managers.AddComponent<Leaderboard>().leaderboardID = "best-scores";
        managers.AddComponent<RateManager>().storeURL = "market://details?id=com.example.blockpuzzle";
        managers.AddComponent<ScreenshotShareManager>();
        BackgroundMusic music = Make<BackgroundMusic>("BackgroundMusic");
        music.audio = music.gameObject.AddComponent<AudioSource>();
        music.audio.clip = new AudioClip("music");

        // GUIManager must exist before the menu is built, because the Play button's listener is
        // bound to this instance's OnPlayButtonClick.
        GUIManager gui = managers.AddComponent<GUIManager>();
        gui.mainMenuGUI = BuildMainMenu(gui);
        gui.inGameGUI = BuildInGameGUI();
        BuildTutorial(spawner);
    }

    static void BuildResources() {
        Defen defen = Make<Defen>("df");
        defen.gameObject.AddComponent<SpriteRenderer>();
        defen.add10Score = new Sprite("add10");
        defen.add20Score = new Sprite("add20");
        defen.add30Score = new Sprite("add30");
        Jili jili = Make<Jili>("jili");
        jili.gameObject.AddComponent<SpriteRenderer>();
        jili.good = new Sprite("good");
        jili.nice = new Sprite("nice");
        jili.great = new Sprite("great");
        jili.perfect = new Sprite("perfect");
        SpriteRenderer fragment = Make<SpriteRenderer>("CandyBaoZha");
        // Each prefab is registered under its own object name, so renaming an object changes the
        // name it is found by.
        foreach (GameObject prefab in new[] { defen.gameObject, jili.gameObject, fragment.gameObject }) {
            Host.Register(prefab.name, Host.Prefab(prefab));
        }
    }

    /// <summary>
    /// Every shape GridPiece names; the first piece is the pivot, the others one grid step apart.
    /// "L Left - Down" has its corner top right: one arm goes left, the other down.
    /// </summary>
    static List<Tetrimo> MakeTetrimos(Sprite sprite) {
        // Nineteen shapes in all, in the order added: eight bars, three squares and eight L
        // shapes; the tutorial looks them up by name, not position.
        var tetrimos = new List<Tetrimo>();
        for (int n = 2; n <= 5; n++) {
            tetrimos.Add(MakeTetrimo("Horizontal x" + n, n, 1, (x, y) => true, sprite));
            tetrimos.Add(MakeTetrimo("Vertical x" + n, 1, n, (x, y) => true, sprite));
        }
        for (int n = 1; n <= 3; n++) {
            tetrimos.Add(MakeTetrimo("Square x" + n, n, n, (x, y) => true, sprite));
        }
        for (int n = 2; n <= 3; n++) {
            foreach (string side in new[] { "Left", "Right" }) {
                foreach (string direction in new[] { "Down", "Up" }) {
                    // For n = 2, Left - Down: cornerX = 1 and cornerY = 0, so cells (0,0), (1,0)
                    // and (1,1) are kept, and the corner (1,0) lies on both arms.
                    int cornerX = side == "Left" ? n - 1 : 0, cornerY = direction == "Down" ? 0 : n - 1;
                    tetrimos.Add(MakeTetrimo("L " + side + " - " + direction + " x" + n, n, n, (x, y) => x == cornerX || y == cornerY, sprite));
                }
            }
        }
        return tetrimos;
    }

    static Tetrimo MakeTetrimo(string name, int width, int height, Func<int, int, bool> hasPiece, Sprite sprite) {
        GameObject shape = Make(name);
        // Cells are listed row by row, so cells[0], the pivot, is the leftmost cell of the top
        // row; Square x2 gives (0,0), (1,0), (0,1), (1,1).
        var cells = Enumerable.Range(0, width * height).Select(i => new Vector2(i % width, i / width)).Where(c => hasPiece((int)c.x, (int)c.y)).ToArray();
        foreach (Vector2 cell in cells) {
            SpriteRenderer renderer = MakeRenderer("Piece", shape, 20, true);
            renderer.sprite = sprite;
            // Offsets are taken from the pivot with y negated, so later rows sit lower; Square
            // x2's pieces land at (0,0), (0.6,0), (0,-0.6) and (0.6,-0.6).
            renderer.transform.localPosition = new Vector3((cell.x - cells[0].x) * step, (cells[0].y - cell.y) * step, 0);
            renderer.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            renderer.gameObject.AddComponent<TetrimoPiece>().spriteRenderer = renderer;
        }
        // Tetrimo is added only after its pieces, since its Awake collects them from the children
        // in creation order and treats the first as the pivot.
        Tetrimo tetrimo = shape.AddComponent<Tetrimo>();
        Host.Register("Tetrimos/" + name, Host.Prefab(shape));
        return tetrimo;
    }

    static GUIWindow BuildMainMenu(GUIManager gui) {
        GUIWindow menu = MakeWindow<GUIWindow>("MainMenu", null, "Block Puzzle", true);
        SettingsWindow settings = MakeWindow<SettingsWindow>("SettingsWindow", menu.gameObject, "Settings", false);
        settings.musicON = new Sprite("musicON");
        settings.musicOFF = new Sprite("musicOFF");
        settings.soundButton = MakeButton(settings.gameObject, "SettingsSound", "Sound", settings.OnSoundButtonClick);
        MakeButton(settings.gameObject, "SettingsClose", "Close", settings.Hide);
        MakeButton(menu.gameObject, "Play", "Play", gui.OnPlayButtonClick);
        // The generic overload adds the SoundButton first and then binds the listener to that new
        // component's OnClick.
        SoundButton sound = MakeButton<SoundButton>(menu.gameObject, "Sound", "Sound", b => b.OnClick);
        sound.musicON = settings.musicON;
        sound.musicOFF = settings.musicOFF;
        MakeButton(menu.gameObject, "Settings", "Settings", settings.Show);
        MakeButton<RateButton>(menu.gameObject, "Rate", "Rate", b => b.OnClick);
        MakeButton<LeadaerboardButton>(menu.gameObject, "Leaderboard", "Leaderboard", b => b.OnClick);
        MakeButton<FacebookButton>(menu.gameObject, "Facebook", "Facebook", b => b.OnClick).facebookPageUrl = "https://www.facebook.com/example";
        MakeButton<TwitterButton>(menu.gameObject, "Twitter", "Twitter", b => b.OnClick).twitterURL = "https://twitter.com/example";
        MakeButton<EmailButton>(menu.gameObject, "Email", "Email", b => b.OnClick).emailAddress = "support@example.com";
        return menu;
    }

    static InGameGUI BuildInGameGUI() {
        InGameGUI inGame = MakeWindow<InGameGUI>("InGame", null, null, false);
        inGame.gameObject.AddComponent<Canvas>().sortingOrder = 5;
        MakeText("Score", inGame.gameObject, "Score ").gameObject.AddComponent<ScoreText>().incrementDelay = 0.02f;
        MakeText("Best", inGame.gameObject, "Best ").gameObject.AddComponent<HighscoreText>().incrementDelay = 0.02f;
        MakeButton<PauseButton>(inGame.gameObject, "Pause", "Pause", b => b.OnClick);

        inGame.pausePopup = MakePopup("PausePopup", inGame.gameObject, "Paused");
        MakeButton(inGame.pausePopup.gameObject, "Resume", "Resume", inGame.pausePopup.Hide);
        // Names are prefixed where an action appears twice, because GameScene.Click takes the
        // first active button with a matching name.
        MakeButton<RestartButton>(inGame.pausePopup.gameObject, "PauseRestart", "Restart", b => b.OnClick);
        MakeButton<HomeButton>(inGame.pausePopup.gameObject, "PauseHome", "Home", b => b.OnClick);

        // With no title, the Panel text carries the Game Over heading and the buttons, while
        // Review sits beside it on the popup itself.
        inGame.gameOverPopup = MakePopup("GameOverPopup", inGame.gameObject, null);
        GameObject panel = MakeText("Panel", inGame.gameOverPopup.gameObject, "Game Over").gameObject;
        MakeButton<RestartButton>(panel, "Restart", "Restart", b => b.OnClick);
        MakeButton<HomeButton>(panel, "Home", "Home", b => b.OnClick);
        MakeButton(panel, "Share", "Share", inGame.gameOverPopup.OnShareButtonClick);
        MakeButton<LeadaerboardButton>(panel, "GameOverLeaderboard", "Leaderboard", b => b.OnClick);
        // Review gets no click listener here; it only receives the panel as its objectToHide.
        MakeButton<ReviewButton>(inGame.gameOverPopup.gameObject, "Review", "Review", null).objectToHide = panel;
        return inGame;
    }

    static GameOverPopup MakePopup(string name, GameObject parent, string title) {
        GameOverPopup popup = MakeWindow<GameOverPopup>(name, parent, title, false);
        popup.backgroundOverlay = popup.gameObject.AddComponent<CanvasRenderer>();
        return popup;
    }

    /// <summary>
    /// Two tutorials: one move that clears row 5, then two moves that clear column 6.
    /// </summary>
    static void BuildTutorial(TetrimoSpawner spawner) {
        TutorialManager tutorial = Make<TutorialManager>("TutorialManager");
        // The display root starts inactive, so the shadow, the hand and the tutorial canvas are
        // hidden with it.
        tutorial.displayObjects = Make("TutorialDisplay", tutorial.gameObject, false);
        // The shadow's sorting order 10 lies below the shapes' 20; Program.Screen marks a shape
        // dim once its order falls under the shadow's.
        MakeRenderer("TutorialShadow", tutorial.displayObjects, 10, true).gameObject.AddComponent<TutorialShadow>();
        GameObject hand = MakeText("TutorialHand", tutorial.displayObjects, "hand").gameObject;
        hand.AddComponent<SpriteRenderer>().sortingOrder = 30;
        hand.AddComponent<TutorialHand>();
        TutorialManagerCanvas canvas = Make<TutorialManagerCanvas>("TutorialCanvas", tutorial.displayObjects);
        MakeButton(canvas.gameObject, "Skip", "Skip", canvas.OnSkipButtonClick);
        canvas.tutorialCompletedElements = Make("CompletedElements", canvas.gameObject, false);
        canvas.nextStepButton = MakeButton(canvas.tutorialCompletedElements, "Next", "Next", canvas.OnNextStepButtonClick);
        OnCompletedGraphic rowCompleted = MakeText("RowCompleted", canvas.tutorialCompletedElements, "Well done!").gameObject.AddComponent<OnCompletedGraphic>();
        OnCompletedGraphic columnCompleted = MakeText("ColumnCompleted", canvas.tutorialCompletedElements, "You are ready!").gameObject.AddComponent<OnCompletedGraphic>();

        Tetrimo[] shapes = spawner.tetrimoPrefabs.ToArray();
        // First throws when no shape has that name, so these names must match MakeTetrimos
        // exactly.
        Func<string, Tetrimo> shape = name => shapes.First(t => t.name == name);
        TetrimoSpawnPoint[] slots = spawner.tetrimoSpawnPoints;
        // In tutorial one, Horizontal x2 in slot 1 is dragged with its pivot to (5, 3), filling
        // (5, 3) and (5, 4). In tutorial two, Vertical x2 from slot 0 fills rows 2 and 3 of column
        // 6, then Square x1 from slot 1 fills row 7.
        tutorial.tutorialsSettings = new[] {
            new TutorialSettings {
                tetrimoToSpawn = new[] { null, shape("Horizontal x2"), null },
                tutorialGridPiecesConfiguration = Cells((r, c) => r == 5 && c != 3 && c != 4),
                tutorialSteps = new[] { MakeStep(slots[1], 5, 3, (r, c) => r == 5 && (c == 3 || c == 4)) },
                onCompletedGraphic = rowCompleted
            },
            new TutorialSettings {
                tetrimoToSpawn = new[] { shape("Vertical x2"), shape("Square x1"), null },
                tutorialGridPiecesConfiguration = Cells((r, c) => c == 6 && r != 2 && r != 3 && r != 7),
                tutorialSteps = new[] {
                    MakeStep(slots[0], 2, 6, (r, c) => c == 6 && (r == 2 || r == 3)),
                    MakeStep(slots[1], 7, 6, (r, c) => c == 6 && r == 7)
                },
                onCompletedGraphic = columnCompleted
            }
        };
    }

    static TutorialStep MakeStep(TetrimoSpawnPoint slot, int row, int column, Func<int, int, bool> fillable) {
        // The hand starts on the slot and ends at the centre of cell (row, column) on a board of
        // step 0.6 centred on boardCentre, with rows counted downward: row 5, column 3 gives
        // (-0.9, -0.3) from the centre, so (-0.9, 1.2, 0).
        return new TutorialStep {
            clickableSpawnPoint = slot,
            handStartPosition = slot.transform.position,
            handEndPosition = boardCentre + new Vector3((column - 4.5f) * step, (4.5f - row) * step, 0),
            fillableGridPieces = Cells(fillable)
        };
    }

    static InspectorGrid Cells(Func<int, int, bool> enabled) {
        // Index i maps to row i / 10 and column i % 10, so index 53 is row 5, column 3; the 10 is
        // the grid size set in Build.
        return new InspectorGrid { enabledBools = Enumerable.Range(0, 100).Select(i => enabled(i / 10, i % 10)).ToArray() };
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true) {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component {
        return Make(name, parent).AddComponent<T>();
    }

    static SpriteRenderer MakeRenderer(string name, GameObject parent, int sortingOrder, bool enabled) {
        SpriteRenderer renderer = Make<SpriteRenderer>(name, parent);
        renderer.sortingOrder = sortingOrder;
        renderer.enabled = enabled;
        return renderer;
    }

    static Text MakeText(string name, GameObject parent, string text) {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    static T MakeWindow<T>(string name, GameObject parent, string title, bool active) where T : Component {
        // A titled window is itself a Text holding the title, so the title is listed among
        // Program.Screen's texts while the window is active.
        GameObject window = title == null ? Make(name, parent) : MakeText(name, parent, title).gameObject;
        window.SetActive(active);
        return window.AddComponent<T>();
    }

    /// <summary>Each button: a unique name, a Text label and a ButtonSoundPlayer.</summary>
    static Button MakeButton(GameObject parent, string name, string label, UnityAction onClick) {
        Button button = MakeText(name, parent, label).gameObject.AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<ButtonSoundPlayer>();
        // A null onClick adds no listener; the generic overload passes null and binds its own once
        // the handler exists.
        if (onClick != null) {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static T MakeButton<T>(GameObject parent, string name, string label, Func<T, UnityAction> onClick) where T : Component {
        Button button = MakeButton(parent, name, label, null);
        T handler = button.gameObject.AddComponent<T>();
        if (onClick != null) {
            button.onClick.AddListener(onClick(handler));
        }
        return handler;
    }

    /// <summary>Touches slot's point, where its shape's first piece sits, moves the finger to the
    /// cell at row, column (outside the board too), and lifts it.</summary>
    public static void Drag(int slot, int row, int column, Action whileHeld = null) {
        List<GridPiece> cells = Grid.instance.gridPieces;
        Vector3 origin = cells[0].transform.position;
        // Cell 0 is the origin, cells 0 to 1 give one column step and cell columnsCount one row
        // step, so row 5, column 3 is the origin plus 3 column steps and 5 row steps; values
        // outside 0-9 reach past the board.
        Vector3 target = origin + (cells[1].transform.position - origin) * column + (cells[Grid.instance.columnsCount].transform.position - origin) * row;
        // Each touch phase is followed by a Host.Step, so the game handles Began, Moved and Ended
        // in separate steps.
        Host.Touch(0, TouchPhase.Began, Camera.main.WorldToScreenPoint(TetrimoSpawner.instance.tetrimoSpawnPoints[slot].transform.position));
        Host.Step();
        Host.Touch(0, TouchPhase.Moved, Camera.main.WorldToScreenPoint(target));
        Host.Step();
        whileHeld?.Invoke();
        Host.Touch(0, TouchPhase.Ended, Camera.main.WorldToScreenPoint(target));
        Host.Step();
    }

    /// <summary>Clicks the active button of that name; false when there is none.</summary>
    public static bool Click(string name) {
        // Invokes onClick directly, so the listeners run with no pointer event at all.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        button?.onClick.Invoke();
        return button != null;
    }

    /// <summary>Pointer down on the active object of that name, then whileHeld, then pointer up.</summary>
    public static bool Press(string name, Action whileHeld = null) {
        // OnPointerDown goes to every match, then OnPointerUp goes only to those that also handle
        // pointer-up; each event is a new PointerEventData with no position set.
        MonoBehaviour[] handlers = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.name == name && b is IPointerDownHandler).ToArray();
        foreach (MonoBehaviour handler in handlers) {
            ((IPointerDownHandler)handler).OnPointerDown(new PointerEventData());
        }
        whileHeld?.Invoke();
        foreach (IPointerUpHandler handler in handlers.OfType<IPointerUpHandler>()) {
            handler.OnPointerUp(new PointerEventData());
        }
        return handlers.Length > 0;
    }
}
