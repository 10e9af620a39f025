using UnityEngine;

/// <summary>
/// The in-game GUI (score, best score, pause) and its popups.
/// </summary>
public class InGameGUI : GUIWindow {
    public GameOverPopup pausePopup;
    public GameOverPopup gameOverPopup;
    Canvas canvas;
    int originalSortingOrder;

    void Awake() {
        canvas = GetComponent<Canvas>();
        originalSortingOrder = canvas.sortingOrder;
    }

    public void SetSortingOrder(int sortingOrder) {
        canvas.sortingOrder = sortingOrder;
    }

    public void ResetOriginalSortingOrder() {
        canvas.sortingOrder = originalSortingOrder;
    }
}
