using System.Collections;
using UnityEngine;

/// <summary>
/// A shape offered in a spawn slot. Its first piece is the pivot; the other pieces sit one grid step
/// apart from it, so each piece lands on the cell nearest to it.
/// </summary>
public class Tetrimo : MonoBehaviour {
    public TetrimoPiece[] tetrimoPieces;
    public TetrimoSpawnPoint assignedSpawnPoint;
    public int originalSortingOrder;

    bool isDragging;
    Vector3 fingerOffset;
    GridPiece[] targetGridPieces;

    public int SortingOrder {
        get { return tetrimoPieces[0].spriteRenderer.sortingOrder; }
        set {
            foreach (TetrimoPiece piece in tetrimoPieces) {
                piece.spriteRenderer.sortingOrder = value;
            }
        }
    }

    void Awake() {
        tetrimoPieces = GetComponentsInChildren<TetrimoPiece>();
        originalSortingOrder = SortingOrder;
    }

    /// <summary>
    /// Follows the dragging finger, keeping the offset between finger and shape taken when the drag
    /// began.
    /// </summary>
    public void OnDrag() {
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            if (touch.fingerId == InputHandler.touch_Id) {
                Vector3 fingerPosition = Camera.main.ScreenToWorldPoint(touch.position);
                fingerPosition.z = transform.position.z;
                if (!isDragging) {
                    isDragging = true;
                    fingerOffset = transform.position - fingerPosition;
                }
                transform.position = fingerPosition + fingerOffset;
            }
        }
    }

    public void StopDrag() {
        isDragging = false;
    }

    public void showShaders() {
        Grid.instance.refreshShaders();
        if (CanBeReleasedOverGrid()) {
            foreach (GridPiece gridPiece in targetGridPieces) {
                gridPiece.SetShader(true);
                gridPiece.fillShader(this);
            }
        }
    }

    /// <summary>
    /// Every piece must be within half a step of a free cell; during the tutorial only the step's
    /// fillable cells count. The cells found are the ones PlaceOverGrid fills.
    /// </summary>
    public bool CanBeReleasedOverGrid() {
        targetGridPieces = GetTargetGridPieces(tetrimoPieces[0].transform.position, TutorialManager.instance.isShowingTutorial);
        return targetGridPieces != null;
    }

    /// <summary>
    /// True when the shape fits on free cells somewhere on the grid.
    /// </summary>
    public bool CanFitInGrid() {
        foreach (GridPiece gridPiece in Grid.instance.gridPieces) {
            if (GetTargetGridPieces(gridPiece.transform.position, false) != null) {
                return true;
            }
        }
        return false;
    }

    GridPiece[] GetTargetGridPieces(Vector3 pivotPosition, bool onlyTutorialFillable) {
        Grid grid = Grid.instance;
        float halfStep = Vector2.Distance(grid.gridPieces[0].transform.position, grid.gridPieces[1].transform.position) / 2;
        GridPiece[] targets = new GridPiece[tetrimoPieces.Length];
        for (int i = 0; i < tetrimoPieces.Length; i++) {
            Vector3 piecePosition = pivotPosition + tetrimoPieces[i].transform.position - tetrimoPieces[0].transform.position;
            foreach (GridPiece gridPiece in grid.gridPieces) {
                if (Vector2.Distance(gridPiece.transform.position, piecePosition) < halfStep) {
                    targets[i] = gridPiece;
                }
            }
            if (targets[i] == null || targets[i].isFilled || (onlyTutorialFillable && !targets[i].isTutorialFillable)) {
                return null;
            }
        }
        return targets;
    }

    /// <summary>
    /// Fills the cells found by CanBeReleasedOverGrid, empties the slot at once and destroys the
    /// shape.
    /// </summary>
    public void PlaceOverGrid() {
        foreach (GridPiece gridPiece in targetGridPieces) {
            gridPiece.SetFilled(true);
            gridPiece.SetTetrimoThatFillsMe(this);
        }
        TetrimoSpawner spawner = TetrimoSpawner.instance;
        spawner.spawnedTetrimos[System.Array.IndexOf(spawner.tetrimoSpawnPoints, assignedSpawnPoint)] = null;
        assignedSpawnPoint.assignedTetrimo = null;
        Destroy(gameObject);
    }

    public void ReturnToSpawnPoint(float seconds) {
        StartCoroutine(SlideTo(assignedSpawnPoint.transform.position, seconds));
    }

    IEnumerator SlideTo(Vector3 target, float seconds) {
        Vector3 start = transform.position;
        for (float t = 0; t < 1; t += Time.deltaTime / seconds) {
            transform.position = Vector3.Lerp(start, target, t);
            yield return null;
        }
        transform.position = target;
    }
}
