/*
 * Completion overlay for the tutorial. It shows the finished tutorial's graphic, and its buttons
 * either end the tutorial or load the next entry in TutorialManager's list, resetting the spawner
 * and starting that entry at step 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManagerCanvas : MonoBehaviour {
	
	public GameObject tutorialCompletedElements;
	
	// used to deactivate the on completed graphics
	public OnCompletedGraphic[] onCompletedGraphics;
	
	public Button nextStepButton;
	
	
	
	void Awake () {
		
		// Collects inactive graphics too, so every one of them can be hidden later.
		onCompletedGraphics = GetComponentsInChildren<OnCompletedGraphic>(true);
	}
	
	// Use this for initialization
	void Start () {
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	public void OnNextStepButtonClick() {
		
		// Advances while another tutorial remains. With 3 tutorials, indexes 0 and 1 move on and
		// index 2 ends the tutorial.
		if (TutorialManager.instance.tutorialsSettings.Length-1 > TutorialManager.instance.tutorialToShowIndex) {
		
			TutorialManager.instance.tutorialToShowIndex++;
			
			TetrimoSpawner.instance.Reset(false);
			
			TutorialSettings nextTutorial = TutorialManager.instance.InitializeTutorial(TutorialManager.instance.tutorialToShowIndex);
			
			TutorialManager.instance.currentShownTutorial = nextTutorial;
			
			TutorialManager.instance.ShowTutorialStep(nextTutorial, 0);
			
		} else {
			
			TutorialManager.instance.EndTutorial();
		}
		
		// Runs in both branches, so the overlay closes whether the tutorial moved on or ended.
		ActivateOnCompletedElements(false);
		
	}
	
	public void ActivateOnCompletedElements(bool value, TutorialSettings tutorial = null) {
		
		// All graphics are hidden first, so only the given tutorial's graphic is shown.
		DeactivateOnCompletedGraphics();
		
		tutorialCompletedElements.gameObject.SetActive(value);
		
		if (value && tutorial != null) {
			
			tutorial.onCompletedGraphic.Show();
			StartCoroutine(tutorial.onCompletedGraphic.ZoomIn());
		}
		
	}
	
	public void OnSkipButtonClick() {
		
		TutorialManager.instance.EndTutorial();	
	}
	
	public void DeactivateOnCompletedGraphics() {
	
		foreach (OnCompletedGraphic graphic in onCompletedGraphics) {
		
			graphic.Hide();
		}
	}
	
	public void Deactivate() {
		
		gameObject.SetActive(false);
		
	}
}
