/*
 * Shows the current score after the label's original text, counting the shown value one step per
 * incrementDelay toward ScoreHandler's score, or jumping to it when the delay is zero or less. The
 * counting coroutine runs only while the label is enabled. OnEnable starts it, and OnDisable stops
 * it and resets the shown value to 0, so each activation counts up from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{	
	Text text;
	
	string originalText;
	
	public float scoreToShow;
	
	public float incrementDelay;
	
	void Awake(){
	
	text = GetComponent<Text>();
	originalText = text.text;
	}
	
	void OnEnable(){
		
		StartCoroutine(UpdateText());
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		text.text = originalText + scoreToShow;
	}
	
	IEnumerator UpdateText(){
		
		while (true){
			
			// Does nothing until ScoreHandler.instance is set, and keeps polling each frame until
			// it is.
			if (ScoreHandler.instance != null){
				
				bool condition = false;
				
				if (ScoreHandler.instance.score > scoreToShow) {
					condition = (scoreToShow < ScoreHandler.instance.score);
				}
				if (ScoreHandler.instance.score < scoreToShow) {
					condition = (scoreToShow > ScoreHandler.instance.score);
				}
				
				
				if (incrementDelay > 0){
					
					while (condition) {
						if (condition = (scoreToShow < ScoreHandler.instance.score)) {
							scoreToShow++;
						}					
						if (condition = (scoreToShow > ScoreHandler.instance.score)) {
							scoreToShow--;
						}	
						yield return new WaitForSeconds(incrementDelay);
					}
					
				} else {
					
					scoreToShow = ScoreHandler.instance.score;
				}
				
			}
			
			yield return new WaitForEndOfFrame();
			
		}
		
	}
	
	public void OnDisable(){
		
		StopAllCoroutines();
		scoreToShow = 0;
		
	}
	
	
	
}
