/*
 * Shows or hides a window by activating or deactivating its whole object.
 */
using UnityEngine;

public class GUIWindow : MonoBehaviour {
    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
