/*
 * Represents one board cell, with a collider and three sprite renderers for the filled graphic,
 * the highlight and the placement preview. The collider is used for size and, in the
 * TetrimoGenerator scene, for hits. Grid clones this component and sizes its layout from GetWidth
 * and GetHeight, then drives the cell through SetFilled, SetTetrimoThatFillsMe and the tutorial
 * and highlight setters. The stored tetrimo name is what Grid saves and later uses to reload the
 * tetrimo from Resources.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GridPiece : MonoBehaviour {
    public BoxCollider2D boxColl;
    public SpriteMask mask;
    public SpriteRenderer graphicWhenFilled;
    public SpriteRenderer graphicWhenIlluminated;
    public SpriteRenderer blockShader;
    public Vector3 spawnPosition;
    public bool isFilled;
    public bool isTutorialFillable;
    public string tetrimoPieceThatFillsMeName;
	// Use this for initialization
	void Awake () {
        // These are looked up in Awake rather than Start because Grid calls GetWidth right after
        // Instantiate, before Start has run.
        boxColl = GetComponentInChildren<BoxCollider2D>();
        mask = GetComponentInChildren<SpriteMask>();
    }
	void Start () {
        spawnPosition = transform.position;

        // Outside that scene the collider is switched off. Physics2D.Raycast skips disabled
        // colliders, so taps in InputHandler.GetClickedTetrimo pass through cells.
        if (SceneManager.GetActiveScene().name != "TetrimoGenerator") {
            boxColl.enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
    }

    public float GetWidth() {
        // Returns the world-space collider size enlarged by a quarter, so a 0.8-unit collider
        // reports 1.0. Grid steps by half of this value plus the gap.
        return boxColl.bounds.size.x * 1.25f;
    }

    public float GetHeight() {
        return boxColl.bounds.size.y * 1.25f;
    }

    public void SetFilled(bool value) {
        isFilled = value;
        // Emptying resets the name to none, which is what a saved empty cell carries. Filling
        // keeps the old name, so SetTetrimoThatFillsMe must follow to record the new one.
        if (value == false) {
            tetrimoPieceThatFillsMeName = "none";
        }
        if (graphicWhenFilled.enabled != value) {
            graphicWhenFilled.enabled = value;
        }
    }

    public void SetShader(bool value) {
        blockShader.enabled = value;
    }

    /// <summary>
    /// Every branch, including the final else, assigns the same piece1 sprite, so the preview looks
    /// the same whatever the name is.
    /// </summary>
    public void fillShader(Tetrimo tetrimo) {
        if (tetrimo.name == "Horizontal x2" || tetrimo.name == "Vertical x2")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x3" || tetrimo.name == "Vertical x3")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x4" || tetrimo.name == "Vertical x4")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x5" || tetrimo.name == "Vertical x5")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "L Left - Down x2" || tetrimo.name == "L Left - Up x2" || tetrimo.name == "L Right - Down x2" || tetrimo.name == "L Right - Up x2")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "L Left - Down x3" || tetrimo.name == "L Left - Up x3" || tetrimo.name == "L Right - Down x3" || tetrimo.name == "L Right - Up x3")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x1")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x2")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x3")
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
        else
        {
            blockShader.sprite = Resources.Load<Sprite>("piece1");
        }
    }

    public void SetTetrimoThatFillsMe(Tetrimo tetrimo) {
        // The name is what save data uses to reload the tetrimo from Resources under Tetrimos/
        // plus this name. As in fillShader, every branch picks the piece1 sprite.
        tetrimoPieceThatFillsMeName = tetrimo.name;
        if (tetrimo.name == "Horizontal x2" || tetrimo.name == "Vertical x2")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x3" || tetrimo.name == "Vertical x3")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x4" || tetrimo.name == "Vertical x4")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Horizontal x5" || tetrimo.name == "Vertical x5")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "L Left - Down x2" || tetrimo.name == "L Left - Up x2" || tetrimo.name == "L Right - Down x2" || tetrimo.name == "L Right - Up x2")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "L Left - Down x3" || tetrimo.name == "L Left - Up x3" || tetrimo.name == "L Right - Down x3" || tetrimo.name == "L Right - Up x3")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x1")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x2")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        if (tetrimo.name == "Square x3")
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
        else
        {
            graphicWhenFilled.sprite = Resources.Load<Sprite>("piece1");
        }
    }

    public void SetTutorialFillable(bool value) {
        isTutorialFillable = value;
    }

    public void SetIlluminated(bool value) {
        graphicWhenIlluminated.enabled = value;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the cell can still be read for the rest of
    /// the current one.
    /// </summary>
    public void DestroySelf() {
        Destroy(gameObject);
    }
}
