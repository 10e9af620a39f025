/*
 * Inspector-edited data for one tutorial: its starting grid, the pieces to spawn, its ordered
 * steps and the graphic shown on completion.
 */
using UnityEngine;


[System.Serializable]
public class TutorialSettings {
	
	public Tetrimo[] tetrimoToSpawn;
	
	public InspectorGrid tutorialGridPiecesConfiguration;
	
	public TutorialStep[] tutorialSteps;
	
	public OnCompletedGraphic onCompletedGraphic;
	
	
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
