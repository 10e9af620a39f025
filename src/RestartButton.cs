/*
 * Starts a fresh game with random pieces. Unless the game is already over, it first shows an
 * interstitial, and it clears GameStateSerializer.HasToResumeGameState before starting.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void OnClick(){
		
		if (BramerexGameManager.instance.gameState != BramerexGameManager.GameState.gameover){

        CAdMobManager.s_oAdMobManager.showInterstitial();

        Debug.Log("----------------");
		}
        GameStateSerializer.HasToResumeGameState = false;
		BramerexGameManager.instance.StartGame(startWithRandomTetrimos:true, particularlyNewGame:true);

	}
}
