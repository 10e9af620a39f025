using UnityEngine;

public class PauseButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The popup's show coroutine runs on this button's object, so the button must stay active
	/// until it finishes.
	/// </summary>
	public void OnClick(){
	
		StartCoroutine(GUIManager.instance.inGameGUI.pausePopup.Show());
	
	}
}
