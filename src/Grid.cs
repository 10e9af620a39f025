/*
 * Builds a board of rows by columns by cloning a cell prefab when the object wakes. Each cell is
 * indexed three ways: in its row set, in its column set and in a flat list in row-major order.
 * After a drop, InputHandler calls CleanCompletedRowsAndColumns. That method gathers every full
 * row and column, empties them and adds ten points per set, then starts coroutines that fling
 * copies of the cleared cells and show a score popup. IsGameOver asks each spawned tetrimo whether
 * it still fits and dims those that don't. GetCurrentGridConfiguration and SetGridByConfiguration
 * save and restore the board by the flat list's order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using System;

public class Grid : MonoBehaviour {
    public static Grid instance;
    public int rowsCount, columnsCount;
    public GridPiecesSet[] rows, columns;
    public List<GridPiece> gridPieces;
    public float distanceBetweenGroundPieces;
    public GridPiece gridPiece;
    GridPiecesContainer gridPiecesContainer;
    public GameObject[] rowMuKuai;

    /// <summary>
    /// These are two separate generators: DoBaozha draws the side of each throw from r and the
    /// sizes of the force from rd.
    /// </summary>
    System.Random rd = new System.Random();
    System.Random r = new System.Random();

    public int xAngleArea = 40;
    public float width = 100f;
    public float height = 100f;
    /// <summary>
    /// This divisor turns frame time into animation progress in the fade and burst coroutines;
    /// DisappearAnim declares its own local value instead.
    /// </summary>
    private float animTime = 1.1f;
    private float anglePerPhase = 8f;
    private float xScale = 0.1f;
    private float yScale = 0.1f;
    private float mass = 2f;
    private float gravityScale = 1000f;

    private void Awake() {
        // This is assigned before GenerateGrid runs because GenerateGrid ends with MoveToCenter,
        // which reads the cell list through Grid.instance.
        instance = this;
        gridPiecesContainer = GetComponentInChildren<GridPiecesContainer>();
        GenerateGrid();
    }
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
	
    public void GenerateGrid() {
        // rows holds one set per row index and columns one per column index.
        rows = Enumerable.Range(0, rowsCount).Select(i => new GridPiecesSet(columnsCount, GridPiecesSet.Type.row)).ToArray();
        columns = Enumerable.Range(0, columnsCount).Select(i => new GridPiecesSet(rowsCount, GridPiecesSet.Type.column)).ToArray();
        gridPieces = new List<GridPiece>();
        // Cells are added row by row, so the cell at row r, column c sits at index r *
        // columnsCount + c in gridPieces; save and restore depend on this order.
        for (int i = 0; i < rowsCount; i++) {
            GenerateRow(i);
        }
        // This runs only after all cells exist, since the centre is the average of their
        // positions.
        gridPiecesContainer.MoveToCenter();
    }

    void GenerateRow(int rowsIndex) {
        for (int i = 0; i < columnsCount; i++) {

            GridPiece groundPiece = Instantiate(this.gridPiece.gameObject).GetComponent<GridPiece>();
            groundPiece.transform.SetParent(gridPiecesContainer.transform);
            Vector3 newGroundPiecePosition = groundPiece.transform.position;
            // The step between cells is half a cell width plus the gap, not a full width. For
            // example, a 0.8-unit collider gives GetWidth 1.0, so with a 0.1 gap, column 3 lands
            // at x = (0.5 + 0.1) * 3 = 1.8.
            newGroundPiecePosition.x = (groundPiece.GetWidth() / 2 + distanceBetweenGroundPieces) * i;
            // Rows grow downward, so row 2 sits at y = -2 times the vertical step.
            newGroundPiecePosition.y = (groundPiece.GetHeight() / 2 + distanceBetweenGroundPieces) * -(rowsIndex);
            groundPiece.transform.position = newGroundPiecePosition;
            groundPiece.name = " piece_row_" + rowsIndex + " piece_col_" + i;
            // The same cell object goes into both its row set and its column set, so filling or
            // cleaning it through either one is seen by both.
            rows[rowsIndex].gridPieces[i] = groundPiece;
            columns[i].gridPieces[rowsIndex] = groundPiece;
            gridPieces.Add(groundPiece);
        }
    }

    /// <summary>
    /// Returns true unless at least one non-null spawned tetrimo can fit; with no tetrimos, or only
    /// null slots, it returns true. As a side effect, it restores full opacity on every tetrimo and
    /// then halves it on those that cannot fit.
    /// </summary>
    public bool IsGameOver() {
        bool isGameOver = true;
        foreach (Tetrimo tetrimo in TetrimoSpawner.instance.spawnedTetrimos) {
            if (tetrimo != null) {
                foreach (TetrimoPiece tetriminoPiece in tetrimo.tetrimoPieces) {
                    tetriminoPiece.setAlpha(1);
                }
                if (tetrimo.CanFitInGrid() == true) {
                    isGameOver = false;
                }
                else {
                    foreach (TetrimoPiece tetriminoPiece in tetrimo.tetrimoPieces) {
                        tetriminoPiece.setAlpha(0.5f);
                    }
                }
            }
        }
        return isGameOver;
    }

    public void CleanCompletedRowsAndColumns() {
        // Every full row and column is found before any of them is cleaned, so a cell where a full
        // row meets a full column counts for both. Cleaning the row first would leave the column
        // no longer full.
        List<GridPiecesSet> completedRowsAndColumns = new List<GridPiecesSet>();
        foreach (GridPiecesSet row in rows) {
            if (row.AllPiecesFilled()) {
                completedRowsAndColumns.Add(row);
            }
        }
        foreach (GridPiecesSet column in columns) {
            if (column.AllPiecesFilled()) {
                completedRowsAndColumns.Add(column);
            }
        }
        if (completedRowsAndColumns.Count > 0) {
            ClearAllCompletedRowsAndColumns(completedRowsAndColumns);
            // Scoring is ten points per set, so one row plus one column gives 20.
            ScoreHandler.instance.increaseScore(completedRowsAndColumns.Count * 10);
        }
    }
	
    /// <summary>
    /// Spawns the score popup from Resources and, for two or more sets, a second jili object that
    /// stays hidden for one second before it is launched. The popup starts at the position stored
    /// under the defenX and defenY PlayerPrefs keys, which read as 0 when unset. It then gets an
    /// upward impulse of 8 and falls back under gravity scale 1.6 while YanseJianDan fades it out
    /// and destroys it.
    /// </summary>
    public IEnumerator Defenxialuo(int xiaochuCount)
    {
        GameObject df = Instantiate(Resources.Load("df") as GameObject);
        Jili jlScript = null;
        GameObject jili = null;
        // jlScript is set only here, and every branch below that uses it needs a count of two or
        // more.
        if (xiaochuCount >= 2)
        {
            jili = Instantiate(Resources.Load("jili") as GameObject);
            jili.transform.position = new Vector3(0, 0, 0);
            jili.SetActive(false);
            jlScript = jili.GetComponent<Jili>();
        }
        
        
        Defen dfScript = df.GetComponent<Defen>();
        if (xiaochuCount == 1)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
        }
        else if (xiaochuCount == 2)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add20Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.nice;
        }
        else if (xiaochuCount == 3)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add30Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.great;
        }
        else if (xiaochuCount == 4)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.perfect;
        }
        else if (xiaochuCount == 5)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.perfect;
        }
        else if (xiaochuCount == 6)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.perfect;
        }
        else if (xiaochuCount == 7)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.perfect;
        }
        else if (xiaochuCount == 8)
        {
            df.GetComponent<SpriteRenderer>().sprite = dfScript.add10Score;
            jlScript.GetComponent<SpriteRenderer>().sprite = jlScript.perfect;
        }
        df.transform.position = new Vector3(PlayerPrefs.GetFloat("defenX"), PlayerPrefs.GetFloat("defenY"), 0);
        Rigidbody2D rd2d = df.GetComponent<Rigidbody2D>();
        // The prefab may lack a body, so one is added to give the impulse below something to act
        // on.
        if (null == rd2d)
        {
            rd2d = df.AddComponent<Rigidbody2D>();
        }
        rd2d.mass = 1.5f;
        rd2d.gravityScale = 1.6f;
        rd2d.AddForce(new Vector2(0, 8), ForceMode2D.Impulse);
        
        // The fade starts before the one-second wait, so the popup is already fading while the
        // jili object is still hidden.
        StartCoroutine(YanseJianDan(df));
        yield return new WaitForSeconds(1f);
        if (xiaochuCount >= 2)
        {
            jili.SetActive(true);
            Rigidbody2D rd_jl = jili.GetComponent<Rigidbody2D>();
            if (null == rd_jl)
            {
                rd_jl = jili.AddComponent<Rigidbody2D>();
            }
            rd_jl.mass = 1.6f;
            rd_jl.gravityScale = 1.7f;
            rd_jl.AddForce(new Vector2(0, 11), ForceMode2D.Impulse);
            StartCoroutine(YanseJianDanJl(jili));
        }
    }

    /// <summary>
    /// Lowers alpha by 0.02 each frame rather than each second, so at 60 fps it reaches zero after
    /// 50 frames. The loop ends once time passes 1.3, which is about 1.3 * 1.1 = 1.43 seconds, and
    /// then destroys the object.
    /// </summary>
    public IEnumerator YanseJianDanJl(GameObject df)
    {
        float time = 0;
        while (time <= 1.3)
        {
            SpriteRenderer sr = df.GetComponent<SpriteRenderer>();
            float r = sr.color.r;
            float g = sr.color.g;
            float b = sr.color.b;
            float a = sr.color.a;
            float newa = a - 0.02f;
            sr.color = new Color(r, g, b, newa);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / animTime;
        }
        Destroy(df);
    }

    /// <summary>
    /// Uses the same fade as YanseJianDanJl but slower and shorter: 0.01 alpha per frame for about
    /// 0.5 * 1.1 = 0.55 seconds. At 60 fps, roughly a third of the alpha is gone when the object is
    /// destroyed.
    /// </summary>
    public IEnumerator YanseJianDan(GameObject df)
    {
        float time = 0;
        while (time <= 0.5)
        {
            SpriteRenderer sr = df.GetComponent<SpriteRenderer>();
            float r = sr.color.r;
            float g = sr.color.g;
            float b = sr.color.b;
            float a = sr.color.a;
            float newa = a - 0.01f;
            sr.color = new Color(r, g, b, newa);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / animTime;
        }
        Destroy(df);
    }
    

    /// <summary>
    /// Each set is emptied before its animation starts. DOCleanAnimation works on clones and marks
    /// them filled again, so the cleared cells vanish at once while the clones play the burst.
    /// </summary>
    public void ClearAllCompletedRowsAndColumns(List<GridPiecesSet> rowsAndColumnsToClean) {
        SoundsManager.instance.PlayLineCompleted();
        foreach (GridPiecesSet rowOrColumn in rowsAndColumnsToClean) {
            rowOrColumn.Clean();
            StartCoroutine(DOCleanAnimation(rowOrColumn));
        }
        // Only counts of 1 to 4 are mapped. Five or more sets leave the count at 0, so Defenxialuo
        // matches no sprite branch, keeps the prefab's own sprite and spawns no jili object.
        int xiaochuCount = 0;
        if (rowsAndColumnsToClean.Count == 1)
        {
            Debug.Log("消除了1行");
            xiaochuCount = 1;
        }
        else if (rowsAndColumnsToClean.Count == 2)
        {
            Debug.Log("消除了两行");
            xiaochuCount = 2;
        }
        else if (rowsAndColumnsToClean.Count == 3)
        {
            Debug.Log("消除了3行");
            xiaochuCount = 3;
        }
        else if (rowsAndColumnsToClean.Count == 4)
        {
            Debug.Log("消除了4行");
            xiaochuCount = 4;
        }
        StartCoroutine(Defenxialuo(xiaochuCount));
    }

    /// <summary>
    /// Empties every cell; SetFilled(false) also resets each cell's stored name to none.
    /// </summary>
    public void ClearGrid() {
        foreach (GridPiece gridPiece in gridPieces) {
            gridPiece.SetFilled(false);
        }
    }

    /// <summary>
    /// Hides the placement preview on every cell; InputHandler calls this after each release.
    /// </summary>
    public void refreshShaders()
    {
        foreach (GridPiece gridPiece in gridPieces)
        {
            gridPiece.SetShader(false);
        }
    }

    /// <summary>
    /// Takes a snapshot in gridPieces order, with one entry per cell holding its fill state and the
    /// name of what fills it; empty cells carry the name none.
    /// </summary>
    public GridPieceConfiguration[] GetCurrentGridConfiguration() {
        GridPieceConfiguration[] configuration = new GridPieceConfiguration[gridPieces.Count()];
        int i = 0;
        foreach (GridPiece piece in gridPieces) {
            configuration[i] = new GridPieceConfiguration(",");
            configuration[i].ActivationState = piece.isFilled;
            configuration[i].TetrimoThatFillsName = piece.tetrimoPieceThatFillsMeName;
            i++;
        }
        return configuration;
    }

    public void TurnOffAllTutorialFillablePieces() {
        foreach (GridPiece piece in gridPieces) {
            piece.SetIlluminated(false);
            piece.SetTutorialFillable(false);
        }
    }

    /// <summary>
    /// Restores a snapshot by position: entry i goes to gridPieces[i], so the snapshot must come
    /// from a grid of the same size. A longer array makes the list indexer throw, and a shorter one
    /// leaves the remaining cells as they were. Each filled entry reloads its tetrimo from
    /// Resources under Tetrimos/ plus the stored name and throws if none is found, after that cell
    /// has already been marked filled. Every visited cell ends up unlit and tutorial-fillable.
    /// </summary>
    public void SetGridByConfiguration(GridPieceConfiguration[] configs) {
        int i = 0;
        foreach (GridPieceConfiguration config in configs) {
            GridPiece currentGridPiece = gridPieces[i];
            if (config.ActivationState == true) {
                currentGridPiece.SetFilled(true);
                Tetrimo tetriminoThatFillsMe = Resources.Load<Tetrimo>("Tetrimos/" + config.TetrimoThatFillsName);
                if (tetriminoThatFillsMe == null) {
                    throw new UnassignedReferenceException();
                }
                currentGridPiece.SetTetrimoThatFillsMe(tetriminoThatFillsMe);
            } else {
                currentGridPiece.SetFilled(false);
            }
            currentGridPiece.SetIlluminated(false);
            currentGridPiece.SetTutorialFillable(true);
            i++;
        }
    }

    /*This has to be a coroutine */
    public IEnumerator DOCleanAnimation(GridPiecesSet piecesSet) {
        // Clones each cell of the set at the same world position and raises the clone's sorting
        // order by 10 so it draws above the grid. It marks the clone filled so its graphic shows
        // even though the original was just cleaned, then starts one burst per clone.
        List<GridPiece> gridPiecesToAnimate = new List<GridPiece>();
        foreach (GridPiece piece in piecesSet.gridPieces)
        {
            GridPiece gridPieceToAnim = Instantiate(piece.gameObject).GetComponent<GridPiece>();
            gridPieceToAnim.transform.position = piece.transform.position;
            var renderer = gridPieceToAnim.graphicWhenFilled;
            renderer.sortingOrder += 10;
            gridPieceToAnim.SetFilled(true);
            gridPiecesToAnimate.Add(gridPieceToAnim);
        }
        foreach (GridPiece piece in gridPiecesToAnimate)
        {
            StartCoroutine(DoBaozha(piece));
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Shrinks a cell to zero scale over 0.15 seconds, snapping exactly to zero on the last step,
    /// and then destroys it.
    /// </summary>
    IEnumerator DisappearAnim(GridPiece piece, GridPiecesSet piecesSet) {
        float t = 0f;
        float animTime = 0.15f;
        Vector3 startScale = piece.transform.localScale;
        Vector3 targetScale = Vector3.zero;
        while (t <= 1) {
            piece.transform.localScale = Vector3.Lerp(startScale, targetScale, t);
            t += Time.deltaTime / animTime;
            yield return new WaitForEndOfFrame();
            if (t >= 1) {
                piece.transform.localScale = targetScale;
            }
        }
        piece.DestroySelf();
    }


    /*爆炸动画*/
    IEnumerator DoBaozha(GridPiece currGridPiece)
    {
        // Clones the clone and then destroys the first one; Destroy takes effect at the end of the
        // frame. The second clone is destroyed as soon as its sprite and position have been copied
        // to the CandyBaoZha object.
        GridPiece gridPieceToAnim = Instantiate(currGridPiece);
        currGridPiece.DestroySelf();
        Sprite spt = gridPieceToAnim.graphicWhenFilled.sprite;
        GameObject bd = Instantiate(Resources.Load("CandyBaoZha") as GameObject);
        bd.transform.position = gridPieceToAnim.transform.position;
        gridPieceToAnim.DestroySelf();
        SpriteRenderer sp = bd.GetComponent<SpriteRenderer>();
        sp.sprite = spt;
        Rigidbody2D rd2d = bd.GetComponent<Rigidbody2D>();
        if (null == rd2d)
        {
            rd2d = bd.AddComponent<Rigidbody2D>();
        }
        rd2d.mass = 2.4f;
        rd2d.gravityScale = 3.4f;
        
        // r.Next(2) yields 0 or 1, which maps to a left (-1) or right (+1) throw.
        int flag = r.Next(2);
        int xflag = 0;
        if (flag == 1)
        {
            xflag = 1;
        }else if (flag == 0)
        {
            xflag = -1;
        }
        // The horizontal impulse is 6 to 10, and the vertical impulse is 17 plus 3 to 6, giving 20
        // to 23. For example, a flag of 0 with draws of 8 and 4 gives a force of (-8, 21).
        int tempXAngle = rd.Next(6, 11);
        float tempYForceModify = rd.Next(3, 7);
        rd2d.AddForce(new Vector2(xflag * tempXAngle, 17 + tempYForceModify), ForceMode2D.Impulse);

        float time = 0;
        Transform ts = bd.GetComponent<Transform>();
        Vector3 v = ts.localScale;
        // The burst first grows by 0.045 on each axis and then shrinks every frame.
        float newXs = v.x + 0.045f;
        float newYs = v.y + 0.045f;
        ts.localScale = new Vector3(newXs, newYs, 0);
        while (time <= 0.75)
        {
            v = ts.localScale;
            // Spins 5 degrees per frame against the throw direction, so a right throw (xflag 1)
            // rotates by -5.
            ts.Rotate(0, 0, -1 * xflag * 5, Space.Self);
            newXs = v.x - 0.00175f;
            newYs = v.y - 0.00175f;
            // Once time passes 0.4, the shrink speeds up from 0.00175 to 0.00278 per frame; the
            // whole loop runs about 0.75 * 1.1 = 0.825 seconds.
            if (time>0.4)
            {
                newXs = v.x - 0.00278f;
                newYs = v.y - 0.00278f;
            }
            ts.localScale = new Vector3(newXs, newYs, 0);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / animTime;
        }
        Destroy(bd);
        
    }
}
