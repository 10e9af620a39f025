/*
 * Settings window whose sound button toggles SoundsManager.audioEnabled and swaps the button image
 * to the matching on or off sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : GUIWindow{
	
	
	public Sprite musicON;
	public Sprite musicOFF;
	
	public Button soundButton;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}

	
	public void OnSoundButtonClick(){
		
				// Only the in-memory flag changes here; unlike SoundButton, this toggle does not
				// write the audioEnabled PlayerPrefs key.
				if (SoundsManager.audioEnabled) {
				
					SoundsManager.audioEnabled = false;
					soundButton.image.sprite = musicOFF;
				} else {
				
					SoundsManager.audioEnabled = true;
					soundButton.image.sprite = musicON;
				}
		
	}
	
	public void OnFacebookButtonClick(){
		
		
		
	}	
	
	public void OnTwitterButtonClick(){
		
			
			
	}
	
	
	public void OnEmailButtonClick(){
			
	}
}
