/*
 * Inspector-edited data for one tutorial step: the hand animation endpoints, the clickable spawn
 * point and the cells to highlight.
 */
using UnityEngine;


[System.Serializable]
public class TutorialStep {
	
	public Vector2 handStartPosition;
	
	public Vector2 handEndPosition;
	
	public TetrimoSpawnPoint clickableSpawnPoint;
	
	public InspectorGrid fillableGridPieces;
	
	
	
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
