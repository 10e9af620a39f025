/*
 * Centres the board: MoveToCenter shifts this parent so the average local position of Grid's cells
 * lands where the container itself stood.
 */
using UnityEngine;

public class GridPiecesContainer : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public Vector3 GetCenterPosition() {
        GridPiece[] arr = Grid.instance.gridPieces.ToArray();
        Vector3 center = new Vector3();
        foreach (GridPiece piece in arr) {
            center += piece.transform.localPosition;
        }
        // An empty cell list divides zero by zero, which gives NaN.
        return center / arr.Length;
    }

    public void MoveToCenter() {
        Vector3 diff = transform.localPosition - GetCenterPosition();
        transform.localPosition = diff;
    }
}
