using UnityEngine;

public class HomeButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Switches to the main menu GUI, then reloads the active scene.
	/// </summary>
	public void OnClick(){
		
		GUIManager.instance.ShowMainMenuGUI();
		
		Application.LoadLevel(Application.loadedLevel);
	}
}
