using UnityEngine;

/// <summary>
/// One of the spawn slots; its collider lets a touch on the slot find the shape it holds.
/// </summary>
public class TetrimoSpawnPoint : MonoBehaviour {
    public Tetrimo assignedTetrimo;
    public int originalSortingOrder;
    SpriteRenderer spriteRenderer;

    public int SortingOrder {
        get { return spriteRenderer.sortingOrder; }
        set { spriteRenderer.sortingOrder = value; }
    }

    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        originalSortingOrder = SortingOrder;
    }
}
