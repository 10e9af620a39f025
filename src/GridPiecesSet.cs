/*
 * Holds one row or column of cells, referencing the same cell objects as Grid's flat list, so
 * checking or cleaning the set acts on the shared board.
 */
using UnityEngine;

[System.Serializable]
public class GridPiecesSet {
    public enum Type { column, row }
    public Type setType;
	[SerializeField] public GridPiece[] gridPieces;

	public GridPiecesSet(int count, Type setType) {
        this.setType = setType;
        gridPieces = new GridPiece[count];
    }

    /// <summary>
    /// Any unfilled cell makes this false; an empty set counts as full.
    /// </summary>
    public bool AllPiecesFilled() {
        bool isTrue = true;
        foreach (GridPiece gridPiece in gridPieces) {
            if (gridPiece.isFilled == false) {
                isTrue = false;
            }
        }
        return isTrue;
    }

    public void Clean() {
        foreach (GridPiece gridPiece in gridPieces) {
            gridPiece.SetFilled(false);
        }
    }

}
