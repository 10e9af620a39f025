using System.Collections;
using UnityEngine;

/// <summary>
/// The hand that shows the tutorial step's move.
/// </summary>
public class TutorialHand : MonoBehaviour {
    public float moveTime = 1f;
    SpriteRenderer spriteRenderer;
    int moveNumber;

    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Shows the hand, moves it from start to end while it fades, and starts again, until
    /// StopMoveAndHide or the next MoveAndFade.
    /// </summary>
    public IEnumerator MoveAndFade(Vector2 start, Vector2 end) {
        int thisMove = ++moveNumber;
        gameObject.SetActive(true);
        while (thisMove == moveNumber) {
            for (float t = 0; t < 1 && thisMove == moveNumber; t += Time.deltaTime / moveTime) {
                transform.position = Vector3.Lerp(start, end, t);
                spriteRenderer.color = new Color(1, 1, 1, 1 - t);
                yield return null;
            }
        }
    }

    public void StopMoveAndHide() {
        moveNumber++;
        gameObject.SetActive(false);
    }
}
