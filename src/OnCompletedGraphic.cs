/*
 * Shows or hides the tutorial-completed graphic and zooms it in from nothing to the scale it had
 * in Awake.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The graphic shown when a tutorial is completed.
/// </summary>
public class OnCompletedGraphic : MonoBehaviour {
    public float zoomTime = 0.3f;
    Vector3 originalScale;

    void Awake() {
        originalScale = transform.localScale;
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public IEnumerator ZoomIn() {
        // The loop stops before t reaches 1, so the final line snaps the scale to its captured
        // value.
        for (float t = 0; t < 1; t += Time.deltaTime / zoomTime) {
            transform.localScale = Vector3.Lerp(Vector3.zero, originalScale, t);
            yield return null;
        }
        transform.localScale = originalScale;
    }
}
