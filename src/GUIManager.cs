using UnityEngine;

/// <summary>
/// Switches between the main menu and the in-game GUI; the scene opens on the main menu.
/// </summary>
public class GUIManager : MonoBehaviour {
    public static GUIManager instance;
    public GUIWindow mainMenuGUI;
    public InGameGUI inGameGUI;

    void Awake() {
        instance = this;
    }

    public void ShowMainMenuGUI() {
        inGameGUI.Hide();
        mainMenuGUI.Show();
    }

    public void ShowInGameGUI() {
        mainMenuGUI.Hide();
        inGameGUI.Show();
    }

    public void OnPlayButtonClick() {
        BramerexGameManager.instance.StartGame(true, false);
    }
}
