/*
 * Runs the tutorial as a temporary overlay on a live game. Show takes a snapshot of the grid and
 * spawned pieces. InitializeTutorial then loads a scripted grid and pieces, and ShowTutorialStep
 * highlights the target cells, dims the other spawn points and animates a hand. When a piece is
 * released over the grid, OnTetrimoReleasedOverGrid either advances a step or shows the completion
 * canvas. EndTutorial restores the snapshot, the banner and the GUI sorting order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TutorialManager : MonoBehaviour {
	
	
	
	public static TutorialManager instance;
	
	public GameObject displayObjects;
	
	TutorialManagerCanvas canvas;
	
	
	[HideInInspector]
	public TutorialHand tutorialhand;
	[HideInInspector]
	public TutorialShadow tutorialShadow;
	[HideInInspector]
	public GridPieceConfiguration[] latestGridConfiguration;
	
	/// <summary>
	/// Saved spawner pieces are kept as references and reactivated in EndTutorial;
	/// DeactivateSpawnerTetrimos only hides them.
	/// </summary>
	public Tetrimo[] latestTetrimoSpawnerConfiguration;
	
	public bool isShowingTutorial;
	
	public TutorialSettings[] tutorialsSettings;
	
	[HideInInspector]
	public TutorialSettings currentShownTutorial;
	[HideInInspector]
	public TutorialStep currentShownTutorialStep;
	
	/// <summary>
	/// Indexes into tutorialsSettings and into the current tutorial's tutorialSteps. They are
	/// advanced by the canvas and by OnTetrimoReleasedOverGrid.
	/// </summary>
	public int tutorialToShowIndex;
	public int tutorialStepToShowIndex;
	
	
	
	// Playerprefs
	string tutorialCompletedPrefString = "TUTORIALCOMPLETED";
	
	
	void Awake () {
	
		// The most recently awakened manager holds the static slot, and other classes reach it
		// through instance.
		instance = this;
		
		// The true argument also finds inactive children, so these references are set even when
		// those objects start disabled.
		canvas = 			GetComponentInChildren<TutorialManagerCanvas>(true);
		tutorialhand = 		GetComponentInChildren<TutorialHand>(true);
		tutorialShadow = 	GetComponentInChildren<TutorialShadow>(true);
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void Show(int startTutorialIndex, int startTutorialStep) {
		
	    CAdMobManager.s_oAdMobManager.hideBanner();
		displayObjects.SetActive(true);
		
		isShowingTutorial = true;
		
		// The snapshot is taken before InitializeTutorial replaces the grid and pieces, so
		// EndTutorial can restore the game as it was.
		latestGridConfiguration = Grid.instance.GetCurrentGridConfiguration();
		latestTetrimoSpawnerConfiguration = TetrimoSpawner.instance.GetCurrentSpawnedTetrimos();
		
		currentShownTutorial = InitializeTutorial(startTutorialIndex);
		// The in-game GUI sorting order is set to 0 while the tutorial runs; EndTutorial calls
		// ResetOriginalSortingOrder.
		GUIManager.instance.inGameGUI.SetSortingOrder(0);
		ShowTutorialStep(currentShownTutorial, startTutorialStep);
		
	}
	
	
	public TutorialSettings InitializeTutorial(int index) {
	
		tutorialToShowIndex = index;
		tutorialStepToShowIndex = 0;
		
		TutorialSettings tutorialToShow = tutorialsSettings[index];
		currentShownTutorial = tutorialToShow;
		
		// The current pieces are hidden with SetActive(false), so the references in the snapshot
		// still point at live objects for EndTutorial.
		DeactivateSpawnerTetrimos();
		
		SetGridConfiguration(tutorialToShow.tutorialGridPiecesConfiguration);
		
		SpawnTetrimos(tutorialToShow.tetrimoToSpawn);
		
		return tutorialToShow;
	}
	
	public bool CurrentTutorialShownDoneAllSteps() {
		
		// True once the step index reaches the last step. With 3 steps this returns false for
		// indexes 0 and 1 and true from 2.
		if (currentShownTutorial.tutorialSteps.Length-1 > tutorialStepToShowIndex) {
			return false;
		} else {
			return true;
		}

	}
	
	public void ShowTutorialStep(TutorialSettings tutorial, int index) {
		
		TutorialStep stepToShow = tutorial.tutorialSteps[index];
		
		currentShownTutorialStep = stepToShow;
		
		SetIlluminatedGridPieces(stepToShow);
		
		ObscureUnclickableSpawnPoints(stepToShow);
		
		StartCoroutine(tutorialhand.MoveAndFade(stepToShow.handStartPosition, stepToShow.handEndPosition));
		
	}
	
	public void SetGridConfiguration(InspectorGrid tutorialGridPiecesEnabled) {
		
		bool[] pieceBools = tutorialGridPiecesEnabled.GetEnabledBools();
		
		GridPieceConfiguration[] gridConfiguration = new GridPieceConfiguration[pieceBools.Length];
		
		for (int i=0; i<pieceBools.Length; i++) {
			
			// Every cell, enabled or not, is given the name of one randomly drawn piece, with one
			// spawner call per cell.
			Tetrimo filler = TetrimoSpawner.instance.GetRandomTetrimos(1)[0];
			
			gridConfiguration[i] = new GridPieceConfiguration(",");
			gridConfiguration[i].ActivationState = pieceBools[i];
			gridConfiguration[i].TetrimoThatFillsName = filler.name;
			
			
		}
		
		
		Grid.instance.SetGridByConfiguration(gridConfiguration);
		
	}
	
	public void SetIlluminatedGridPieces(TutorialStep step) {
		
		bool[] gridPieceVals = step.fillableGridPieces.GetEnabledBools();
		
		// Loops by the step's cell flags, so the step grid must have no more cells than
		// Grid.instance.gridPieces.
		for (int i=0; i<gridPieceVals.Length; i++) {
		
			GridPiece current = Grid.instance.gridPieces[i];
			
			if (gridPieceVals[i]) {
			
				current.SetIlluminated(true);
				
				current.SetTutorialFillable(true);
				
			} else {
			
				current.SetIlluminated(false);
				
				current.SetTutorialFillable(false);
				
			}
		
		}
		
	}
	
	public void SpawnTetrimos(Tetrimo[] tetrimos) {
		
		TetrimoSpawner.instance.SpawnNewTetrimos(tetrimos,false);
		
	}
	
	public void DeactivateSpawnerTetrimos() {
		
		foreach (Tetrimo tetrimo in TetrimoSpawner.instance.spawnedTetrimos) {
		
			if (tetrimo != null) {
				
				tetrimo.gameObject.SetActive(false);
				
			}
		
		}
	
	}
	
	public void ShowTutorialCompletedCanvas() {
		
		canvas.gameObject.SetActive(true);
		
	}
	
	
	public void EndTutorial() {
		
		// The grid is restored from the snapshot taken in Show, and then the spawner is rebuilt
		// from the saved pieces.
		Grid.instance.SetGridByConfiguration(latestGridConfiguration);
		
		TetrimoSpawner.instance.Reset(false);
		
		// Saved slot i goes back to spawn point i and spawner slot i, null slots included, so
		// empty positions stay empty.
		for (int i=0; i<latestTetrimoSpawnerConfiguration.Length; i++) {
			
			Tetrimo spawned = latestTetrimoSpawnerConfiguration[i];
			
			if (spawned != null) {
				
				spawned.gameObject.SetActive(true);
				
			}
			
			TetrimoSpawner.instance.tetrimoSpawnPoints[i].assignedTetrimo = spawned;
			
			TetrimoSpawner.instance.spawnedTetrimos[i] = spawned;
		}
		
		CAdMobManager.s_oAdMobManager.showBanner();
		GUIManager.instance.inGameGUI.ResetOriginalSortingOrder();
		// Hides the completion overlay whether the tutorial ended by skipping or by the last
		// next-step click.
		canvas.ActivateOnCompletedElements(false);
		
		displayObjects.SetActive(false);
		
		isShowingTutorial = false;
	}
	
	
	public void ObscureUnclickableSpawnPoints(TutorialStep tutorialStep) {
		
		foreach (TetrimoSpawnPoint spawnPoint in TetrimoSpawner.instance.tetrimoSpawnPoints) {
		
			// Spawn points with no assigned piece are left untouched.
			if (spawnPoint.assignedTetrimo != null) {
				
				// Pieces other than the step's target go one sorting order below the shadow, so
				// the shadow draws over them. The target point and its piece get their original
				// orders back.
				if (spawnPoint != tutorialStep.clickableSpawnPoint) {
					
					int sortingOrder =  tutorialShadow.SortingOrder - 1;
					
					spawnPoint.SortingOrder = sortingOrder;
					spawnPoint.assignedTetrimo.SortingOrder = sortingOrder;
					
				} else {
					
					spawnPoint.SortingOrder = spawnPoint.originalSortingOrder;
					spawnPoint.assignedTetrimo.SortingOrder = spawnPoint.assignedTetrimo.originalSortingOrder;
				}
				
			} 
			
			
			
			
		
		}
	
	}
	
	
	
	
	/// <summary>
	/// Clears all tutorial fillable marks before deciding; ShowTutorialStep sets new marks for the
	/// next step.
	/// </summary>
	public IEnumerator OnTetrimoReleasedOverGrid() {
	
		Grid.instance.TurnOffAllTutorialFillablePieces();
			if (instance.CurrentTutorialShownDoneAllSteps()) {
				
				Debug.Log("SHOWN ALL STEPS");
				// A one-second pause before the completion elements appear, which takes effect
				// only when this is run as a coroutine.
				yield return new WaitForSeconds(1f);
				
				instance.
				canvas.
				ActivateOnCompletedElements(true, currentShownTutorial);
			
			} else {
			
				instance.tutorialStepToShowIndex++;
				instance.ShowTutorialStep(instance.currentShownTutorial, instance.tutorialStepToShowIndex);
			}

		
	}
	
	

    public void ShowIfNeverAppeared()
    {
        if (!TutorialCompleted())
        {
            // The flag is saved before showing, so the tutorial is offered once even if it is
            // skipped or the app closes partway through.
            SetTutorialAsCompleted();
            Show(0, 0);
        }
    }
	
	
	
	// Setting and Getting Playerprefs
	public void SetTutorialAsCompleted() {
		
		PlayerPrefs.SetInt(tutorialCompletedPrefString, 1);
	}
	
	public bool TutorialCompleted() {
		
		// A missing key defaults to 0, read as not completed; any nonzero value counts as
		// completed.
		int tutorialCompleted = PlayerPrefs.GetInt(tutorialCompletedPrefString, 0);
		
		if (tutorialCompleted == 0) {
			
			return false;
		
		} else {
			
			return true;
		}
		
	}
	
}
