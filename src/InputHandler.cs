/*
 * Turns touch input into dragging and dropping one tetrimo at a time. Update follows a single
 * finger, kept in touch_Id, from Began through Moved to Ended or Canceled, and feeds
 * OnMouseButtonDown, OnDrag and OnMouseButtonUp. A release over a valid spot places the piece,
 * clears full lines, checks for game over, saves and may start a new spawn. An invalid release
 * sends the piece back and blocks new grabs for 0.2 seconds through the ok flag. Tutorial mode
 * limits grabs to the current step's spawn point and skips saving, spawning and the game-over
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputHandler : MonoBehaviour {

    bool isDragging;
    Tetrimo tetrimoToMove;
    public static InputHandler instance;
    /// <summary>
    /// This is false only during the 0.2-second return after a failed drop, and OnMouseButtonDown
    /// ignores touches while it is false.
    /// </summary>
    public bool ok = true;
    /// <summary>
    /// Holds the finger being tracked, or -1 for none. It is static, so every InputHandler shares
    /// it and Awake does not reset it.
    /// </summary>
    public static int touch_Id = -1;

    private void Awake() {
        print("Awake:  InputHandler ");  
        instance = this;
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        Debug.Log("UNITY_ANDROID || UNITY_IOS");
        int i = Input.touchCount;
        if (i > 0) {
            for (var j = 0; j < i; j++) {
                Touch touch = Input.GetTouch(j);

                switch (touch.phase) {
                    case TouchPhase.Began:
                        OnMouseButtonDown(touch.position);
                        //if found ,keep current touch id,ortherwise forget it                        
                        if ((InputHandler.touch_Id == -1) && (tetrimoToMove != null)) {
                            InputHandler.touch_Id = touch.fingerId;
                            if (isDragging == true)
                            {
                                OnDrag();
                            }                            
                        }
                        break;
                    case TouchPhase.Moved:
                        if ((InputHandler.touch_Id != -1) && (InputHandler.touch_Id == touch.fingerId)) {
                            if (isDragging == true)
                            {
                                OnDrag();
                            }                                
                        }
                        break;
                    case TouchPhase.Ended:
                        if ((InputHandler.touch_Id != -1) && (InputHandler.touch_Id == touch.fingerId)) {
                            OnMouseButtonUp();                  
                            InputHandler.touch_Id = -1;
                        }
                        break;
                    case TouchPhase.Canceled:
                        if ((InputHandler.touch_Id != -1) && (InputHandler.touch_Id == touch.fingerId)) {
                            OnMouseButtonUp();
                            InputHandler.touch_Id = -1;
                        }
                        break;
                    case TouchPhase.Stationary:
                        break;      
               }
            }
        }
    }

    public void OnDrag() {
        tetrimoToMove.OnDrag();
        tetrimoToMove.showShaders();
    }

    public void OnMouseButtonUp() {
        if (isDragging == true) {
            if (tetrimoToMove.CanBeReleasedOverGrid() == true) {
                if (TutorialManager.instance.isShowingTutorial) {
                    StartCoroutine(TutorialManager.instance.OnTetrimoReleasedOverGrid());
                }
                SoundsManager.instance.PlayTetrimoPlacement();
                tetrimoToMove.PlaceOverGrid();
                // Lines are cleared before the game-over check, so space freed by this drop counts
                // when testing whether the remaining tetrimos fit.
                Grid.instance.CleanCompletedRowsAndColumns();
                // Game over requires all three conditions: no spawned tetrimo fits, no new batch
                // is due, and no tutorial is showing.
                if (Grid.instance.IsGameOver() == true && TetrimoSpawner.instance.HasToSpawnNewTetrimos() == false && !TutorialManager.instance.isShowingTutorial) {
                    StartCoroutine(BramerexGameManager.instance.GameOver(1f));
                    Debug.Log("GAME OVER");
                } else {
                    Debug.Log("GAME CAN CONTINUE");
                }
                // State is saved after clearing and scoring, and before a new spawn routine is
                // started.
                if (TutorialManager.instance.isShowingTutorial == false) {
                    GameStateSerializer.SaveCurrentState(Grid.instance, TetrimoSpawner.instance, ScoreHandler.instance);
                }
                if (TutorialManager.instance.isShowingTutorial == false && TetrimoSpawner.instance.HasToSpawnNewTetrimos() == true) {
                    StartCoroutine(TetrimoSpawner.instance.TetrimoSpawnRoutine(true, true));
                }

                ok = true;
            }
            else {
                SoundsManager.instance.PlayMoveFailed();
                tetrimoToMove.StopDrag();
                ok = false;
                // ok goes back to true after 0.2 seconds, the same time that is passed to
                // ReturnToSpawnPoint.
                StartCoroutine(Setok());                
                tetrimoToMove.ReturnToSpawnPoint(0.2f);
            }
        }
        // This is reached on every release, valid or not, so the drag state and all cell previews
        // are always reset.
        isDragging = false;
        Grid.instance.refreshShaders();
    }

    IEnumerator Setok() {
        yield return new WaitForSeconds(0.2f);
        ok = true;
    }

    public void OnMouseButtonDown(Vector3 touchPos) {
        if (ok == true) {
            // The touch is ignored while a drag is already running or the game is over, and
            // tetrimoToMove keeps its previous value in that case.
            if (isDragging == false && BramerexGameManager.instance.gameState != BramerexGameManager.GameState.gameover) {
                tetrimoToMove = GetClickedTetrimo(touchPos);
                if (tetrimoToMove != null) {
                    ok = true;
                    if (TutorialManager.instance.isShowingTutorial) {
                        /*if the tetrimo you clicked is not the one assigned to the current tutorial step, you ignore it*/
                        if (tetrimoToMove.assignedSpawnPoint != TutorialManager.instance.currentShownTutorialStep.clickableSpawnPoint) {
                            isDragging = false;
                            return;
                        }
                        TutorialManager.instance.tutorialhand.StopMoveAndHide();
                    }
                    isDragging = true;
                } 
                else {
                    isDragging = false;
                }
            }
        }
    }

    public Tetrimo GetClickedTetrimo(Vector3 touchPos) {
        Tetrimo tetrimoClicked = null;
        // ScreenToWorldPoint treats z as the distance from the camera, so the tap is mapped onto
        // the plane 10 units in front of it.
        touchPos.z = 10.0f;
        Vector3 fingerFake = Camera.main.ScreenToWorldPoint(touchPos);
        // A zero direction makes the ray a point test at the tapped position.
        RaycastHit2D hit = Physics2D.Raycast(fingerFake, Vector2.zero);
        if (hit) {
            Tetrimo tempTetrimo = hit.transform.GetComponentInParent<Tetrimo>();
            TetrimoSpawnPoint hitSpawnPoint = hit.transform.GetComponent<TetrimoSpawnPoint>();
            if (tempTetrimo != null) {
                tetrimoClicked = tempTetrimo;
            } else if (hitSpawnPoint != null) {
                tetrimoClicked = hitSpawnPoint.assignedTetrimo;
                Debug.Log("Spawn point hit");
            }
        }

        return tetrimoClicked;
    }
}
