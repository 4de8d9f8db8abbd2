/*
 * Runs one level of a tile-linking puzzle: two tiles of the same type are removed when a route of
 * at most three straight runs over empty cells joins them. Init sizes the grid, deals the types,
 * settles the board and spawns a tile object for each filled cell. Clicks go through
 * SetPosSelected and checkPath; DrawLink shows the route and TriggerLinkDone clears both cells.
 * Each return to NORMAL in SetState compacts the grid with FixMatrix, remaps tile objects with
 * RefeshPikachus, reshuffles when IsNoway finds no move, and declares a win once no tile is left.
 * Update runs the countdown that ends in a loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Reached through MonoBehaviourSingleton&lt;Board&gt;.Instance, as CheckConnectionCallback does.
/// Cells and ListPikachu describe the same board: every call of FixMatrix or RefeshMatrix here is
/// followed by RefeshPikachus, and every removal clears both the control and its cell.
/// </summary>
internal class Board : MonoBehaviourSingleton<Board>
{
    /// <summary>
    /// Dialogs and the win and lose panels are spawned under this transform; tiles and link pieces
    /// go under ParentTranformPikachu.
    /// </summary>
    public Transform ParentTranformCanvas;
    public Transform ParentTranformPikachu;
    public Text TextLevel;
    public Text TextPairable;
    /// <summary>
    /// Its X scale is set each frame to the fraction of time left, from 1 down toward 0.
    /// </summary>
    public Transform ImageTimeProgress;
    /// <summary>
    /// Interactable only while a rewarded video is available, as checked every frame in LateUpdate.
    /// </summary>
    public Button ButtonBonus;
    public Button ButtonHint;
    public Button ButtonBomb;
    public Button ButtonTimePlus;
    public Button ButtonRefesh;

    /// <summary>
    /// The two picked cells, each (-1,-1) when unset. They are static fields of a struct type, so
    /// code can set .X and .Y in place, as the bomb step does.
    /// </summary>
    public static Point2D Point1st, Point2st;
    /// <summary>
    /// Counts FixMatrix calls; its parity flips the direction of the alternating patterns on each
    /// settle.
    /// </summary>
    private int FrequencyFixMatrix = 0;
    /// <summary>
    /// Score gained in this level. Because it starts at 0, the first NORMAL entry in Init, made
    /// before any tile is spawned, is not taken as a win.
    /// </summary>
    public int ScoreLevel = 0;

    /// <summary>
    /// The grid, indexed [column, row]. Zero is empty and a positive value is a tile type. Column
    /// 0, row 0 and the last column and row form a border that never holds a tile, so routes can
    /// run around the outside of the play area.
    /// </summary>
    private int[, ] Cells;
    /// <summary>
    /// One control per tile still on the board; each control's Point must name a cell in Cells that
    /// holds its Type.
    /// </summary>
    private List<PikachuControl> ListPikachu;
    /// <summary>
    /// Line pieces spawned by DrawLink and recycled together in TriggerLinkDone.
    /// </summary>
    private List<GameObject> ListLine = new List<GameObject>();

    /// <summary>
    /// DISPLAY sizes count the playable cells; ALL sizes add one border cell on each side. In the
    /// 15 by 6 layout: COL_ALL 17, ROW_ALL 8, CELL_DISPLAY 90, CELL_ALL 136.
    /// </summary>
    private int COL_DISPLAY;
    private int COL_ALL;
    private int ROW_DISPLAY;
    private int ROW_ALL;
    private int CELL_DISPLAY;
    private int CELL_ALL;
    private int BOARD_WIDTH;
    private int BOARD_HEIGHT;
    /// <summary>
    /// Number of types dealt four times each: CELL_DISPLAY / 4, so 22 for 90 cells.
    /// </summary>
    private int CURRENT_CELL_TYPE;
    /// <summary>
    /// Pixel position of the grid origin, used by findCentre to place link pieces.
    /// </summary>
    public static int START_X;
    public static int START_Y;
    /// <summary>
    /// Full time for the level in seconds; TimeLevel counts down from it and the bar shows their
    /// ratio.
    /// </summary>
    private int TIME_LEVEL;

    /// <summary>
    /// Indexes into Define.UU and Define.VV, the column and row steps that fixZone applies.
    /// </summary>
    const int DIR_DOWN = 0;
    const int DIR_UP = 1;
    const int DIR_RIGHT = 2;
    const int DIR_LEFT = 3;
    public float TimeLevel;

    /// <summary>
    /// Current phase. SetPosSelected and the hint and bomb buttons act only in NORMAL, and the
    /// countdown stops in GAME_WIN and GAME_LOSE.
    /// </summary>
    private BOARD_STATE BState;

    public void Start()
    {
        Init();
        // The board is built first; the connection check may then shorten the time limit through
        // its callback.
        StartCoroutine(OnlineUtil.CheckConnection(CheckConnectionCallback));
    }

    public void Init()
    {
        TextLevel.text = LanguageManager.Instance.GetTextValue("Text.Level") + Player.Instance.Level;
        ButtonHint.GetComponentInChildren<Text>().text = Player.Instance.AmountHint + "";
        ButtonBomb.GetComponentInChildren<Text>().text = Player.Instance.AmountBomb + "";
        ButtonTimePlus.GetComponentInChildren<Text>().text = Player.Instance.AmountTimePlus + "";
        ButtonRefesh.GetComponentInChildren<Text>().text = Player.Instance.AmountRefesh + "";
        // Selection, counters and tile list are reset so Init begins a level from a clean slate.
        Point1st = new Point2D(-1, -1);
        Point2st = new Point2D(-1, -1);
        FrequencyFixMatrix = 0;
        ScoreLevel = 0;
        ListPikachu = new List<PikachuControl>();
        // iPad-like and square screens get a taller grid. Each layout has an even cell count: 12x8
        // = 96, 14x10 = 140, 15x6 = 90, 16x7 = 112.
        if (Util.IsIpadRes() || Util.IsSquareRes())
        {
            COL_DISPLAY = Define.HardMode ? 14 : 12;
            ROW_DISPLAY = Define.HardMode ? 10 : 8;
        }
        else
        {
            COL_DISPLAY = Define.HardMode ? 16 : 15;
            ROW_DISPLAY = Define.HardMode ? 7 : 6;
        }
        // One border cell on each side of the display area.
        COL_ALL = COL_DISPLAY + 2;
        ROW_ALL = ROW_DISPLAY + 2;
        CELL_DISPLAY = COL_DISPLAY * ROW_DISPLAY;
        CELL_ALL = COL_ALL * ROW_ALL;
        BOARD_WIDTH = COL_DISPLAY * Define.CELL_WIDTH;
        BOARD_HEIGHT = ROW_DISPLAY * Define.CELL_HEIGHT;
        // 90 cells give 22 types of four, leaving 2 cells for the extra pair in GetNewMatrix; 96,
        // 112 and 140 divide by 4 exactly.
        CURRENT_CELL_TYPE = CELL_DISPLAY / 4;
        // Integer arithmetic; findCentre adds column and row offsets to these origins.
        START_X = -(COL_ALL + 1) * Define.CELL_WIDTH / 2 + Define.CELL_WIDTH / 2 - 15;
        START_Y = (ROW_ALL * Define.CELL_HEIGHT / 2) - Define.CELL_HEIGHT;
        // One second shorter per level, three in hard mode, but never below five sixths of
        // BASE_TIME. A base of 120 at level 30 in hard mode gives max(100, 30) = 100.
        TIME_LEVEL = Mathf.Max(Player.Instance.BASE_TIME * 5 / 6, Player.Instance.BASE_TIME - Player.Instance.Level * (Define.HardMode ? 3 : 1));
        TimeLevel = TIME_LEVEL;

        GetNewMatrix();

        // Order matters: the grid is dealt, then settled by this NORMAL entry, and only then
        // spawned, so tiles appear in their settled cells. RefeshPikachus in that entry finds
        // ListPikachu still empty and does nothing.
        SetState(BOARD_STATE.NORMAL);

        SpawnPikachu();
    }

    /// <summary>
    /// Without a connection the limit drops to three quarters, 100 to 75 for example, and TimeLevel
    /// is reset to that new full value, so time already spent in the level no longer counts.
    /// </summary>
    public void CheckConnectionCallback(bool hasConnection)
    {
        if (!hasConnection)
        {
            GameObject go = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, MonoBehaviourSingleton<Board>.Instance.ParentTranformCanvas);
            go.GetComponent<ConfirmDialog>().Show(null, LanguageManager.Instance.GetTextValue("Text.ActiveHardMode"), ConfirmDialogType.Confirm);
            TIME_LEVEL = TIME_LEVEL * 3 / 4;
            TimeLevel = TIME_LEVEL;
        }
    }

    /// <summary>
    /// Creates one pooled tile object per filled cell, walking columns then rows, and records its
    /// type and cell in the control and in ListPikachu.
    /// </summary>
    private void SpawnPikachu()
    {
        var modelPikachu = Resources.Load<GameObject>(Define.HardMode ? "Refaps/Animal/Hard" : "Refaps/Animal/Easy");

        //=== change sprite
        int Increasement = ((Define.Game == GAME.DRAGON_BALL_EASY_WP8) ? UnityEngine.Random.Range(0, 55) : (Define.Game == GAME.DRAGON_BALL_HARD_WP8 ? UnityEngine.Random.Range(0, 44) : 0));

        // Only cells with a value above 0 get a tile. Type t loads the sprite
        // "Animal/(t-1+offset)".
        for (int i = 0; i < COL_ALL; i++)
        {
            for (int j = 0; j < ROW_ALL; j++)
            {
                if (Cells[i, j] > 0)
                {
                    var go = ObjectPoolExtensions.Spawn(modelPikachu, ParentTranformPikachu);
                    int type = Cells[i, j] - 1;
                    // Takes the second Image found in the object; type 1 with an offset of 0 loads
                    // Animal/0.
                    go.GetComponentsInChildren<Image>()[1].sprite = Resources.Load<Sprite>("Animal/" + (type + Increasement));
                    PikachuControl pikachuControl = go.GetComponent<PikachuControl>();
                    pikachuControl.Type = Cells[i, j];
                    pikachuControl.Point = new Point2D(i, j);
                    ListPikachu.Add(pikachuControl);
                }
            }
        }
    }

    /// <summary>
    /// Handles a click on the tile at Point. Outside NORMAL it does nothing, so no click lands
    /// while a route is drawn or after the level has ended.
    /// </summary>
    public void SetPosSelected(PikachuControl pik, Point2D Point)
    {
        if (BState != BOARD_STATE.NORMAL)
        {
            return;
        }
        MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_CLICK);
        // The first click sets the first point. Any other click, the held tile included, sets the
        // second point.
        if (Point1st.X < 0 && Point1st.Y < 0)
        {
            Point1st = Point;
        }
        else
        {
            Point2st = Point;
        }
        // A pair is tried only once two points are held. The same tile twice finds no path.
        if (Point2st.X > 0 && Point2st.Y > 0)
        {
            // checkPath returns the route from the second cell back to the first, holding only its
            // end cells and bends.
            List<Point2D> path = checkPath(Cells, Point1st.X, Point1st.Y, Point2st.X, Point2st.Y);
            // A count of 2 means the tiles are joined by a single straight run, adjacent tiles
            // included.
            if (path != null && path.Count >= 2)
            {
                // DRAW_LINK blocks further clicks until TriggerLinkDone clears the pair and
                // re-enters NORMAL.
                SetState(BOARD_STATE.DRAW_LINK);
                MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_GOOD);
                DrawLink(path);
            }
            else
            {
                // On failure the second tile becomes the new first pick, so the player can go on
                // from it; picking the same tile twice clears the selection.
                if (!(Point1st.X == Point2st.X && Point1st.Y == Point2st.Y))
                {
                    Point1st = new Point2D(Point2st);
                }
                else
                {
                    Point1st = new Point2D(-1, -1);
                }
                Point2st = new Point2D(-1, -1);
            }
        }

    }

    void LateUpdate()
    {
        ButtonBonus.interactable = AdsManager.IsRewardedVideoAvailable();
    }

    /// <summary>
    /// Stores the new state and runs its entry step. Several cases call SetState again, so one call
    /// can pass through more than one state.
    /// </summary>
    public void SetState(BOARD_STATE state)
    {
        BState = state;
        switch (BState)
        {
            case BOARD_STATE.NORMAL:
                Point1st = new Point2D(-1, -1);
                Point2st = new Point2D(-1, -1);
                // No tiles left and something scored: the level is won. The win panel is spawned
                // before the level score moves to the total, and ScoreLevel is zeroed so a later
                // NORMAL entry cannot win twice.
                if (ListPikachu.Count == 0 && ScoreLevel > 0)
                {
                    SetState(BOARD_STATE.GAME_WIN);
                    Player.Instance.ScoreTotal += ScoreLevel;
                    ScoreLevel = 0;
                }
                else
                {
                    // Compact the grid in this level's pattern, then move each control's Point to
                    // match the new layout.
                    FixMatrix(Cells, Player.Instance.Level);
                    RefeshPikachus();
                    // If no tile can reach a twin, reshuffle the types over the occupied cells,
                    // which also forces one linkable pair, and remap again.
                    if (IsNoway(Cells))
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_REFESH);
                        RefeshMatrix(Cells);
                        RefeshPikachus();
                    }
                    // Shows how many linkable pairs the settled board holds; see findPairable.
                    TextPairable.text = findPairable(Cells) + "";
                }
                break;
            case BOARD_STATE.DRAW_LINK:

                break;
            case BOARD_STATE.GAME_HINT:
                // findCheat returns two linkable cells, or null when there are none.
                List<Point2D> path = findCheat(Cells);
                if (path != null && path.Count >= 2)
                {
                    foreach (PikachuControl pc in ListPikachu)
                    {
                        if (pc.Point.X == path[0].X && pc.Point.Y == path[0].Y)
                        {
                            pc.GetComponent<Animator>().Play("PikachuHint");
                            // Moving the tile last among its siblings draws its animation above
                            // its neighbours.
                            pc.transform.SetAsLastSibling();
                        }
                        else if (pc.Point.X == path[1].X && pc.Point.Y == path[1].Y)
                        {
                            pc.GetComponent<Animator>().Play("PikachuHint");
                            pc.transform.SetAsLastSibling();
                        }
                    }
                    // Set directly, not through SetState, so the grid is not compacted again after
                    // a hint.
                    BState = BOARD_STATE.NORMAL;
                }
                break;
            case BOARD_STATE.GAME_BOMB:
                // Draws random cells until one holds a tile. Border cells are always empty, so
                // only display cells can be picked. At least one tile must remain or this loop
                // never ends; the bomb button acts only in NORMAL, where an empty board has
                // already become a win.
                int i = 0, j = 0;
                do
                {
                    i = UnityEngine.Random.Range(0, COL_ALL);
                    j = UnityEngine.Random.Range(0, ROW_ALL);
                }
                while (Cells[i, j] <= 0);
                Point1st.X = i;
                Point1st.Y = j;
                // Scans from the last column and row backwards for another cell of the same type.
                // Types are dealt in fours or twos and leave the board in same-type pairs, so a
                // partner is always there.
                bool chuaTim = true;
                for (int x = COL_ALL - 1; x >= 0 && chuaTim; x--)
                {
                    for (int y = ROW_ALL - 1; y >= 0 && chuaTim; y--)
                    {
                        if (!(x == Point1st.X && y == Point1st.Y))
                        {
                            if (Cells[x, y] == Cells[Point1st.X, Point1st.Y])
                            {
                                Point2st.X = x;
                                Point2st.Y = y;
                                chuaTim = false;

                                foreach (PikachuControl pc in ListPikachu)
                                {
                                    if (pc.Point.X == Point1st.X && pc.Point.Y == Point1st.Y)
                                    {
                                        pc.GetComponent<Animator>().Play("PikachuBomb");
                                        pc.transform.SetAsLastSibling();
                                    }
                                    else if (pc.Point.X == Point2st.X && pc.Point.Y == Point2st.Y)
                                    {
                                        pc.GetComponent<Animator>().Play("PikachuBomb");
                                        pc.transform.SetAsLastSibling();
                                    }
                                }

                                // Score is added now; the cells are not cleared here, since
                                // TriggerBombDone clears one tile's cell per call.
                                PlusScore();
                            }
                        }
                    }
                }
                break;
            case BOARD_STATE.GAME_WIN:
                ObjectPoolExtensions.Spawn(Refap.PanelWin, ParentTranformCanvas);
                break;
            case BOARD_STATE.GAME_LOSE:
                ObjectPoolExtensions.Spawn(Refap.PanelLose, ParentTranformCanvas);
                break;
        }
    }

    /// <summary>
    /// Spawns line pieces along each straight run of the route, plays the pair animation on both
    /// picked tiles and schedules TriggerLinkDone 0.2 seconds later. The route runs from Point2st
    /// to Point1st.
    /// </summary>
    public void DrawLink(List<Point2D> listPath)
    {
        Point2D p1 = listPath[0];

        Point2D p2;
        Point2D centre1 = default(Point2D);
        Point2D centre2 = default(Point2D);
        int tmp;

        for (int i = 1; i < listPath.Count; i++)
        {
            p2 = listPath[i];
            // Each route cell is turned into the pixel centre of its cell before drawing.
            centre1 = findCentre(p1.X, p1.Y);
            centre2 = findCentre(p2.X, p2.Y);
            // Ordering each axis lets the loops below run upward; a run is horizontal when the Y
            // values match and vertical when the X values match.
            if (centre1.X > centre2.X)
            {
                tmp = centre1.X;
                centre1.X = centre2.X;
                centre2.X = tmp;
            }
            if (centre1.Y > centre2.Y)
            {
                tmp = centre1.Y;
                centre1.Y = centre2.Y;
                centre2.Y = tmp;
            }
            if (centre1.Y == centre2.Y)
                for (int x = centre1.X; x < centre2.X; x += Define.CELL_WIDTH)
                {
                    var go = ObjectPoolExtensions.Spawn(Refap.LineW, ParentTranformPikachu, new Vector3(x, centre1.Y - Define.CELL_HEIGHT / 2));
                    ListLine.Add(go);
                }
            else if (centre1.X == centre2.X)
                for (int y = centre1.Y; y < centre2.Y; y += Define.CELL_HEIGHT)
                {
                    var go = ObjectPoolExtensions.Spawn(Refap.LineH, ParentTranformPikachu, new Vector3(centre1.X - Define.CELL_WIDTH / 2, y));
                    ListLine.Add(go);
                }
            // The next run starts where this one ended.
            p1 = p2;
        }
        // Find the controls of both picked cells; the picks differ, so else-if cannot hide the
        // second one.
        PikachuControl pc1 = null, pc2 = null;
        foreach (PikachuControl pc in ListPikachu)
        {
            if (pc.Point.X == Point1st.X && pc.Point.Y == Point1st.Y)
            {
                pc1 = pc;
            }
            else if (pc.Point.X == Point2st.X && pc.Point.Y == Point2st.Y)
            {
                pc2 = pc;
            }
        }
        if (pc1 != null && pc2 != null)
        {
            pc1.GetComponent<Animator>().Play("PikachuPair");
            pc2.GetComponent<Animator>().Play("PikachuPair");
        }
        // Invoke calls the method by name, so renaming TriggerLinkDone means changing this string
        // too.
        Invoke("TriggerLinkDone", 0.2f);
    }

    /// <summary>
    /// Clears the drawn route, removes both picked tiles from ListPikachu, the pool and Cells,
    /// scores the pair and re-enters NORMAL, which either settles the board or declares the win.
    /// </summary>
    public void TriggerLinkDone()
    {
        foreach (GameObject line in ListLine)
        {
            line.Recycle();
        }
        ListLine.Clear();
        PikachuControl pc1 = null, pc2 = null;
        foreach (PikachuControl pc in ListPikachu)
        {
            if (pc.Point.X == Point1st.X && pc.Point.Y == Point1st.Y)
            {
                pc1 = pc;
            }
            else if (pc.Point.X == Point2st.X && pc.Point.Y == Point2st.Y)
            {
                pc2 = pc;
            }
        }
        if (pc1 != null && pc2 != null)
        {
            // Both cells are zeroed only once both controls are found, so Cells and ListPikachu
            // change together.
            ListPikachu.Remove(pc1);
            ObjectPoolExtensions.Recycle(pc1.gameObject);
            Cells[Point1st.X, Point1st.Y] = 0;

            ListPikachu.Remove(pc2);
            ObjectPoolExtensions.Recycle(pc2.gameObject);
            Cells[Point2st.X, Point2st.Y] = 0;

            PlusScore();
            SetState(BOARD_STATE.NORMAL);
        }
    }

    /// <summary>
    /// Removes one bombed tile and re-enters NORMAL. It reads the tile's own Point rather than the
    /// selection, which each NORMAL entry resets and whose tiles FixMatrix may have moved.
    /// </summary>
    public void TriggerBombDone(PikachuControl pc)
    {
        ListPikachu.Remove(pc);
        ObjectPoolExtensions.Recycle(pc.gameObject);
        Cells[pc.Point.X, pc.Point.Y] = 0;
        SetState(BOARD_STATE.NORMAL);
    }

    /// <summary>
    /// Reassigns each control's Point after the grid has been rearranged. Controls are taken in
    /// list order; each claims the first unclaimed cell of its type in a column-by-row scan of a
    /// copy of Cells. Only Point changes here.
    /// </summary>
    private void RefeshPikachus()
    {
        int[, ] matrix = new int[COL_ALL, ROW_ALL];
        // Array.Copy treats both 2-D arrays as flat runs of the same length, so the whole grid is
        // copied.
        Array.Copy(Cells, matrix, COL_ALL * ROW_ALL);

        bool chuaTim;
        int x, y;
        foreach (var pc in ListPikachu)
        {
            chuaTim = true;
            x = y = -1;

            for (int i = 0; i < COL_ALL && chuaTim; i++)
            {
                for (int j = 0; j < ROW_ALL && chuaTim; j++)
                {
                    if (matrix[i, j] > 0 && pc.Type == matrix[i, j])
                    {
                        // If the first match is the control's own cell it keeps it; otherwise it
                        // moves there.
                        if (pc.Point.X == i && pc.Point.Y == j)
                        {
                            chuaTim = false;
                        }
                        x = i;
                        y = j;

                        // Setting i and j to their limits ends both loops after the first match.
                        i = COL_ALL;
                        j = ROW_ALL;
                    }
                }
            }

            if (x >= 0 && y >= 0)
            {
                if (chuaTim)
                {
                    pc.Point = new Point2D(x, y);
                }

                // The claimed cell is zeroed in the copy, so the next control of the same type
                // takes the next cell. Type-3 controls A at (2,1) then B at (5,4), with type-3
                // cells now at (2,2) and (5,4): A moves to (2,2) and B keeps (5,4).
                matrix[x, y] = 0;
            }
        }
    }

    private void RefeshPikachusbk()
    {
        int[, ] matrix = new int[COL_ALL, ROW_ALL];
        Array.Copy(Cells, matrix, COL_ALL * ROW_ALL);
        bool chuaTim;
        foreach (var pc in ListPikachu)
        {
            chuaTim = false;
            for (int i = 0; i < COL_ALL && !chuaTim; i++)
            {
                for (int j = 0; j < ROW_ALL && !chuaTim; j++)
                {
                    if (matrix[i, j] > 0 && pc.Type == matrix[i, j]) //and chua dung vi tri
                    {
                        if (pc.Point.X != i || pc.Point.Y != j)
                        {
                            matrix[i, j] = 0;
                            pc.Point = new Point2D(i, j);
                            chuaTim = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
        // The button labels are rewritten every frame, so they follow the Player amounts without a
        // separate update.
        updateTimeLine();
        ButtonHint.GetComponentInChildren<Text>().text = Player.Instance.AmountHint + "";
        ButtonBomb.GetComponentInChildren<Text>().text = Player.Instance.AmountBomb + "";
        ButtonTimePlus.GetComponentInChildren<Text>().text = Player.Instance.AmountTimePlus + "";
        ButtonRefesh.GetComponentInChildren<Text>().text = Player.Instance.AmountRefesh + "";
    }

    /// <summary>
    /// Counts TimeLevel down by the frame time in every state but GAME_WIN and GAME_LOSE, hint,
    /// bomb and link steps included. The bar's X scale is the fraction left: 25 of 100 seconds
    /// gives 0.25.
    /// </summary>
    public void updateTimeLine()
    {
        if (BState != BOARD_STATE.GAME_WIN && BState != BOARD_STATE.GAME_LOSE)
        {
            if (TimeLevel > 0)
            {
                TimeLevel -= Time.deltaTime;
				ExtensionsPosition.SetScaleX(ImageTimeProgress, TimeLevel / TIME_LEVEL);
            }
            // A separate test, so the frame that reaches zero also ends the level as lost.
            if (TimeLevel <= 0)
            {
                SetState(BOARD_STATE.GAME_LOSE);
            }
        }
    }

    /// <summary>
    /// Turns left-over time into score, one step per call, while the countdown is stopped by
    /// GAME_WIN. If the step were 1 and 3.5 seconds were left, three calls would leave 2.5, 1.5 and
    /// 0.5 and add three SCORE_STEPs; the fourth would set 0 and enter GAME_WIN again.
    /// </summary>
    public void UpdateBonusScore()
    {
        if (TimeLevel > Define.BONUS_TIME_SCORE_STEP)
        {
            TimeLevel -= Define.BONUS_TIME_SCORE_STEP;
            Player.Instance.ScoreTotal += Define.SCORE_STEP;
        }
        else
        {
            TimeLevel = 0;
            SetState(BOARD_STATE.GAME_WIN);
        }
    }

    /// <summary>
    /// One step per removed pair, whether by link or by bomb.
    /// </summary>
    public void PlusScore()
    {
        ScoreLevel += Define.SCORE_STEP;
    }

    public void ButtonBonus_OnClick()
    {
        AdsManager.ShowDialogRewardAds("Watch video to get support : Hint, Bomb, Extra Time, Refesh");
    }

    private void WatchVideoCallback(ConfirmDialogResult result)
    {
        if (result == ConfirmDialogResult.Yes)
        {

        }
    }

    public void ButtonHint_OnClick()
    {
        // A hint is taken only in NORMAL state: it would reopen clicks during a link or a bomb, and
        // restart the countdown after a win or a loss.
        if (BState != BOARD_STATE.NORMAL)
        {
            return;
        }
        // Spends one hint and saves before showing it; with none left, offers a rewarded video
        // instead.
        if (Player.Instance.AmountHint > 0)
        {
            Player.Instance.AmountHint--;
            Player.Save();
            SetState(BOARD_STATE.GAME_HINT);
            MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_HINT);
        }
        else
        {
            AdsManager.ShowDialogRewardAds("Watch video to get support : Hint, Bomb, Extra Time, Refesh");
        }
    }

    public void ButtonBomb_OnClick()
    {
        // A bomb is taken only in NORMAL state: not while another bomb or a link still needs the
        // selection points, nor after the game has ended, when no tile may be left to pick.
        if (BState == BOARD_STATE.NORMAL)
        {
            // As with the hint, the item is spent and saved before the bomb step picks its pair.
            if (Player.Instance.AmountBomb > 0)
            {
                Player.Instance.AmountBomb--;
                Player.Save();
                SetState(BOARD_STATE.GAME_BOMB);
                MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_BOMB);
                TextPairable.text = findPairable(Cells) + "";
            }
            else
            {
                AdsManager.ShowDialogRewardAds("Watch video to get support : Hint, Bomb, Extra Time, Refesh");
            }
        }
    }

    public void ButtonTimePlus_OnClick()
    {
        if (Player.Instance.AmountTimePlus > 0)
        {
            Player.Instance.AmountTimePlus--;
            Player.Save();
            // Adds BONUS_TIME_PLUS but never above the full limit: 90 of 100 seconds plus 20 gives
            // 100.
            TimeLevel = Mathf.Min(TimeLevel + Define.BONUS_TIME_PLUS, TIME_LEVEL);
            MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_TIME);
        }
        else
        {
            AdsManager.ShowDialogRewardAds("Watch video to get support : Hint, Bomb, Extra Time, Refesh");
        }
    }

    public void ButtonRefesh_OnClick()
    {
        // During a link a reshuffle would move other tiles under the points still to be removed.
        if (BState == BOARD_STATE.DRAW_LINK)
        {
            return;
        }
        if (Player.Instance.AmountRefesh > 0)
        {
            Player.Instance.AmountRefesh--;
            Player.Save();
            // Reshuffles types over the occupied cells, then remaps the controls and recounts the
            // pairs.
            RefeshMatrix(Cells);
            RefeshPikachus();
            TextPairable.text = findPairable(Cells) + "";
            MonoBehaviourSingleton<SoundManager>.Instance.Play(Refap.SFX_REFESH);
        }
        else
        {
            AdsManager.ShowDialogRewardAds("Watch video to get support : Hint, Bomb, Extra Time, Refesh");
        }
    }

    /// <summary>
    /// Deals types into the display area: each type from 1 to CURRENT_CELL_TYPE goes into four
    /// random empty cells, then, when CELL_DISPLAY % 4 is 2, one extra type fills the last two. In
    /// every layout set by Init the display area ends up full and the border stays empty.
    /// </summary>
    public void GetNewMatrix()
    {
        try
        {
            Cells = new int[COL_ALL, ROW_ALL];
            int i, j;
            for (i = 0; i < COL_ALL; i++)
            {
                for (j = 0; j < ROW_ALL; j++)
                {
                    Cells[i, j] = 0;
                }
            }
            int r, k;
            // count is the number of display cells still empty.
            int count = CELL_DISPLAY;
            for (r = 1; r <= CURRENT_CELL_TYPE; r++)
            {
                for (k = 1; k <= 4; k++)
                {
                    // Picks the vitri-th empty cell, counting columns then rows. count falls with
                    // each placement, so the pick always lands: with 90 cells the first pick is
                    // from 1 to 90, and after 22 types the last two are from 1 to 2 and 1 to 1.
                    int vitri = UnityEngine.Random.Range(0, count--) + 1;
                    bool dat = false;
                    for (i = 1; i <= COL_DISPLAY && (!dat); i++)
                    {
                        for (j = 1; j <= ROW_DISPLAY && (!dat); j++)
                        {
                            if (Cells[i, j] == 0)
                            {
                                vitri--;
                                if (vitri == 0)
                                {
                                    dat = true;
                                    Cells[i, j] = r;
                                }
                            }
                        }
                    }
                }
            }
            // Only the 15 by 6 layout reaches this: 90 % 4 = 2, so type 23 takes the last two
            // cells.
            if (CELL_DISPLAY % 4 == 2)
            {
                r = CURRENT_CELL_TYPE + 1;
                for (k = 1; k <= 2; k++)
                {
                    int vitri = UnityEngine.Random.Range(0, count--) + 1;
                    bool dat = false;
                    for (i = 1; i <= COL_DISPLAY && (!dat); i++)
                    {
                        for (j = 1; j <= ROW_DISPLAY && (!dat); j++)
                        {
                            if (Cells[i, j] == 0)
                            {
                                vitri--;
                                if (vitri == 0)
                                {
                                    dat = true;
                                    Cells[i, j] = r;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (getNewMatrix): " + ex.ToString());
        }
    }

    /// <summary>
    /// Bounds of the whole grid, border included, so routes may pass over border cells.
    /// </summary>
    public bool myInside(int i, int j)
    {
        if (i < 0 || i >= COL_ALL || j < 0 || j >= ROW_ALL)
            return false;
        return true;
    }

    /// <summary>
    /// True when no tile has a reachable twin, scanning display cells column by column and stopping
    /// at the first twin that findTwin reports. findTwin searches the Cells field.
    /// </summary>
    public bool IsNoway(int[, ] m_cells)
    {
        try
        {
            for (int i = 1; i <= COL_DISPLAY; i++)
            {
                for (int j = 1; j <= ROW_DISPLAY; j++)
                {
                    if (m_cells[i, j] > 0)
                    {
                        Point2D p = findTwin(i, j);
                        if (p.X >= 0 && p.Y >= 0)
                        {
                            return false;
                        }
                    }
                }
            }

        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (isNoway): " + ex.ToString());
        }
        return true;
    }

    /// <summary>
    /// Breadth-first search from (i1, j1) for another tile of the same type reachable by at most
    /// three straight runs over empty cells. Each queued cell casts four rays that advance one step
    /// per round; a ray stops off the grid or at a tile. dad counts runs: 0 at the start, 1 and 2
    /// on the first and second runs. Returns (-1,-1) when no twin is found.
    /// </summary>
    public Point2D findTwin(int i1, int j1)
    {
        try
        {
            /* Hàm trả về Toạ độ ô cờ có giá trị giống ô cờ i1, j1
             * Nếu ko tìm thấy trả về (-1,-1)*/

            int t, c;
            int i2, j2;
            // Each cell is queued at most once, since it is marked in M when queued, so CELL_ALL
            // slots are enough.
            Point2D[] Q = new Point2D[CELL_ALL];
            bool[, ] M = new bool[COL_ALL, ROW_ALL];
            int[, ] dad = new int[COL_ALL, ROW_ALL];
            for (t = 0; t < CELL_ALL; t++)
            {
                Q[t] = new Point2D();
            }
            t = 0;
            c = 0;
            Q[0].X = i1;
            Q[0].Y = j1;

            for (i2 = 0; i2 < COL_ALL; i2++)
            {
                for (j2 = 0; j2 < ROW_ALL; j2++)
                {
                    M[i2, j2] = true;
                }
            }
            // The start is marked as seen so it is never taken as its own twin.
            M[i1, j1] = false;
            dad[i1, j1] = 0;

            bool[] chuaXet = new bool[4];
            int[] x = new int[4];
            int[] y = new int[4];

            // t is the next cell to read from the queue and c the last one written.
            while (t <= c)
            {
                i2 = Q[t].X;
                j2 = Q[t].Y;
                t++;

                for (int k = 0; k < 4; k++)
                {
                    chuaXet[k] = true;
                    x[k] = i2;
                    y[k] = j2;
                }

                do
                {
                    for (int k = 0; k < 4; k++)
                    {
                        if (chuaXet[k])
                        {
                            x[k] = x[k] + Define.UU[k];
                            y[k] = y[k] + Define.VV[k];

                            if (!myInside(x[k], y[k]))
                            {
                                chuaXet[k] = false;
                                continue;
                            }

                            // The twin test comes before the blocker test, so a same-type tile in
                            // a ray's path is returned instead of stopping the ray.
                            if ((Cells[x[k], y[k]] == Cells[i1, j1]) && (M[x[k], y[k]]))
                            {
                                return new Point2D(x[k], y[k]);
                            }

                            if (Cells[x[k], y[k]] > 0)
                            {
                                chuaXet[k] = false;
                                continue;
                            }

                            // A seen empty cell is passed through but not queued again; the ray
                            // keeps going.
                            if (!M[x[k], y[k]])
                                continue;

                            // Rays from a second-run cell form the third run: they can still find
                            // a twin above but queue nothing, which caps a route at two bends.
                            if (dad[i2, j2] == 2)
                                continue;

                            c = c + 1;
                            Q[c].X = x[k];
                            Q[c].Y = y[k];

                            M[x[k], y[k]] = false;
                            dad[x[k], y[k]] = dad[i2, j2] + 1;
                        }
                    }
                }
                while (chuaXet[0] || chuaXet[1] || chuaXet[2] || chuaXet[3]);
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (findTwin): " + ex.ToString());
        }
        return new Point2D(-1, -1);
    }

    /// <summary>
    /// Finds a route of at most three straight runs over empty cells between two cells of the same
    /// non-zero type, with the same ray search as findTwin. M holds each reached cell's parent, the
    /// queued cell whose ray reached it, with (-1,-1) for unseen and X = -2 marking the start.
    /// Cells are handled in order of runs used, so the route found has the fewest bends. Returns
    /// null for the same cell, an empty cell, different types or no route.
    /// </summary>
    public List<Point2D> checkPath(int[, ] a, int i1, int j1, int i2, int j2)
    {
        try
        {
            /*Hàm trả về đường đi cách nhau nhiều nhất 2 góc bẻ*/

            if (i1 == i2 && j1 == j2)
                return null; //Cùng 1 vị trí
            if (a[i1, j1] == 0 || a[i2, j2] == 0)
                return null;
            if (a[i1, j1] != a[i2, j2]) //khác giá trị
                return null;

            int t, c;
            Point2D[] Q = new Point2D[CELL_ALL];
            Point2D[, ] M = new Point2D[COL_ALL, ROW_ALL];
            int[, ] dad = new int[COL_ALL, ROW_ALL];

            for (int r = 0; r < CELL_ALL; r++)
            {
                Q[r] = new Point2D();
            }
            t = 0;
            c = 0;
            Q[0].X = i1;
            Q[0].Y = j1;

            for (int x = 0; x < COL_ALL; x++)
            {
                for (int y = 0; y < ROW_ALL; y++)
                {
                    M[x, y] = new Point2D(-1, -1);
                }
            }
            M[i1, j1].X = -2;
            dad[i1, j1] = 0;

            bool[] chuaXet = new bool[4];
            int[] sx2 = new int[4];
            int[] sy2 = new int[4];

            // Queue order follows dad, so all one-run cells are handled before any two-run cell.
            while (t <= c)
            {
                var i = Q[t].X;
                var j = Q[t].Y;
                t++;

                for (int k = 0; k < 4; k++)
                {
                    chuaXet[k] = true;
                    sx2[k] = i;
                    sy2[k] = j;
                }

                do
                {
                    for (int k = 0; k < 4; k++)
                    {
                        if (chuaXet[k])
                        {
                            sx2[k] = sx2[k] + Define.UU[k];
                            sy2[k] = sy2[k] + Define.VV[k];

                            if (!myInside(sx2[k], sy2[k]))
                            {
                                chuaXet[k] = false;
                                continue;
                            }

                            // The target is checked before the blocker test, since it is itself a
                            // tile; its parent is set and the route is rebuilt from it.
                            if ((sx2[k] == i2 && sy2[k] == j2))
                            {
                                M[sx2[k], sy2[k]].X = i;
                                M[sx2[k], sy2[k]].Y = j;
                                return createArrayList(M, i2, j2);
                            }

                            if (a[sx2[k], sy2[k]] > 0) //ô này có nội dung -&gt; ko đi tiếp theo phương này
                            {
                                chuaXet[k] = false;
                                continue;
                            }

                            // Seen cells are passed through, not queued again, and the ray
                            // continues past them.
                            if (M[sx2[k], sy2[k]].X != -1)
                            {
                                continue;
                            }

                            // Rays from a second-run cell can still reach the target above but
                            // queue nothing.
                            if (dad[i, j] == 2)
                                continue;

                            c = c + 1;
                            Q[c].X = sx2[k];
                            Q[c].Y = sy2[k];

                            M[sx2[k], sy2[k]].X = i;
                            M[sx2[k], sy2[k]].Y = j;
                            dad[sx2[k], sy2[k]] = dad[i, j] + 1;
                        }
                    }
                }
                while (chuaXet[0] || chuaXet[1] || chuaXet[2] || chuaXet[3]);
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (checkPath): " + ex.ToString());
        }
        return null;
    }

    /// <summary>
    /// Follows parent links from (i, j) until the start's X of -2 and returns the cells in that
    /// order, end first. Start (2,2), bend (4,2), target (4,3) give (4,3), (4,2), (2,2).
    /// </summary>
    public List<Point2D> createArrayList(Point2D[, ] dad, int i, int j)
    {
        List<Point2D> list = new List<Point2D>();
        try
        {
            do
            {
                list.Add(new Point2D(i, j));
                int x = dad[i, j].X;
                int y = dad[i, j].Y;
                i = x;
                j = y;
            }
            while (i != -2);
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (createArrayList): " + ex.ToString());
        }
        return list;
    }

    /// <summary>
    /// Collects the occupied display cells, shuffles their coordinates so hints vary, and returns
    /// the first pair checkPath can link as [first cell, second cell], or null when none links. It
    /// takes any grid, including the 0-and-1 copy made by RefeshMatrix.
    /// </summary>
    public List<Point2D> findCheat(int[, ] a)
    {
        try
        {
            int i, j;
            int[] X = new int[CELL_DISPLAY];
            int[] Y = new int[CELL_DISPLAY];
            int count;

            count = 0;
            List<Point2D> list = new List<Point2D>();

            for (i = 1; i <= COL_DISPLAY; i++)
                for (j = 1; j <= ROW_DISPLAY; j++)
                    if (a[i, j] > 0)
                    {
                        X[count] = i;
                        Y[count] = j;
                        count++;
                    }
            // Both arrays get the same permutation, so X[k] and Y[k] still name one cell.
            mixArray(X, Y, count);

            // The outer index runs forward and the inner one from the end down to it, so each
            // unordered pair is tried once.
            for (i = 0; i < count - 1; i++)
            {
                for (j = count - 1; j > i; j--)
                {
                    var arrayList = checkPath(a, X[i], Y[i], X[j], Y[j]);
                    if (arrayList != null)
                    {
                        list.Add(new Point2D(X[i], Y[i]));
                        list.Add(new Point2D(X[j], Y[j]));
                        return list;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (findCheat): " + ex.ToString());
        }
        return null;
    }

    /// <summary>
    /// Counts every linkable pair among the occupied cells by trying each unordered pair once. Four
    /// tiles of one type that all reach each other add 6; tiles of different types are rejected by
    /// checkPath before any search. The shuffle does not change the total.
    /// </summary>
    public int findPairable(int[, ] a)
    {
        int result = 0;
        try
        {
            int i, j;
            int[] X = new int[CELL_DISPLAY];
            int[] Y = new int[CELL_DISPLAY];
            int count;

            count = 0;
            for (i = 1; i <= COL_DISPLAY; i++)
                for (j = 1; j <= ROW_DISPLAY; j++)
                    if (a[i, j] > 0)
                    {
                        X[count] = i;
                        Y[count] = j;
                        count++;
                    }
            mixArray(X, Y, count);

            for (i = 0; i < count - 1; i++)
            {
                for (j = count - 1; j > i; j--)
                {
                    var arrayList = checkPath(a, X[i], Y[i], X[j], Y[j]);
                    if (arrayList != null)
                    {
                        result++;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (findCheat): " + ex.ToString());
        }
        return result;
    }

    /// <summary>
    /// Returns a random permutation of 0 to n-1. Each x goes into the vitri-th free slot, vitri
    /// drawn from 1 to the number of free slots. For n = 3, draws of 2, 2 and 1 give [3,0,3], then
    /// [3,0,1], then [2,0,1].
    /// </summary>
    public int[] generateHV(int n)
    {
        try
        {
            // n = 20
            // 0,1,2,3,...,15,16,17,18,19
            int[] tmp = new int[n];
            // n marks a free slot, since no placed value reaches n.
            for (int x = 0; x < n; x++)
            {
                tmp[x] = n;
            }
            int count = n;
            for (int x = 0; x < n; x++)
            {
                int vitri = UnityEngine.Random.Range(0, count--) + 1;
                int i = 0;
                while (vitri > 0)
                {
                    if (tmp[i++] == n)
                    {
                        vitri--;
                    }
                }
                // The loop leaves i one past the chosen slot.
                tmp[i - 1] = x;
            }
            return tmp;
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (generateHV): " + ex.ToString());
        }
        return null;
    }

    /// <summary>
    /// Reorders the first n elements so a[k] becomes the old a[hd[k]], going through a copy so no
    /// value is read after it has been overwritten.
    /// </summary>
    public void mixArray(int[] a, int n)
    {
        try
        {
            int[] hd = generateHV(n);
            int[] tmp = new int[n];
            for (int i = 0; i < n; i++)
            {
                tmp[i] = a[hd[i]];
            }
            for (int i = 0; i < n; i++)
            {
                a[i] = tmp[i];
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (mixArray): " + ex.ToString());
        }
    }

    /// <summary>
    /// Applies one permutation to both arrays, keeping paired entries aligned.
    /// </summary>
    public void mixArray(int[] a, int[] aa, int n)
    {
        try
        {
            int[] hd = generateHV(n);
            int[] tmp = new int[n];
            for (int i = 0; i < n; i++)
            {
                tmp[i] = a[hd[i]];
            }
            for (int i = 0; i < n; i++)
            {
                a[i] = tmp[i];
            }
            for (int i = 0; i < n; i++)
            {
                tmp[i] = aa[hd[i]];
            }
            for (int i = 0; i < n; i++)
            {
                aa[i] = tmp[i];
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (mixArray): " + ex.ToString());
        }
    }

    /// <summary>
    /// Reshuffles tile types among the occupied display cells, leaving empty cells where they are,
    /// then forces one linkable pair. A copy marks every tile as 1, so findCheat finds two occupied
    /// cells p1 and p2 that could link if their types matched; the first other cell with p1's type,
    /// in column-by-row order, then swaps values with p2. If p1 is type 5 and p2 type 9, that
    /// type-5 cell gets 9 and p2 gets 5.
    /// </summary>
    public void RefeshMatrix(int[, ] a)
    {
        try
        {
            int[] ar = new int[CELL_DISPLAY];
            int i, j;
            int count = 0;

            for (i = 1; i <= COL_DISPLAY; i++)
                for (j = 1; j <= ROW_DISPLAY; j++)
                    if (a[i, j] > 0)
                        ar[count++] = a[i, j];
            mixArray(ar, count);
            // Values are written back in the same scan order, so only which type sits in which
            // occupied cell changes.
            count = 0;
            for (i = 1; i <= COL_DISPLAY; i++)
                for (j = 1; j <= ROW_DISPLAY; j++)
                    if (a[i, j] > 0)
                        a[i, j] = ar[count++];

            int[, ] aa = new int[COL_ALL, ROW_ALL];
            for (i = 0; i < COL_ALL; i++)
            {
                for (j = 0; j < ROW_ALL; j++)
                {
                    aa[i, j] = a[i, j] > 0 ? 1 : 0;
                }
            }
            List<Point2D> list = findCheat(aa);
            // With no linkable shape, such as fewer than two tiles, only the shuffle is kept.
            if (list == null)
            {
                return;
            }
            Point2D p1 = list[0];
            Point2D p2 = list[1];

            count = 0;
            int i2 = 0, j2 = 0;
            for (i = 1; i <= COL_DISPLAY; i++)
            {
                if (count > 0) break;
                for (j = 1; j <= ROW_DISPLAY; j++)
                {
                    if (!(i == p1.X && j == p1.Y))
                    {
                        if (a[i, j] == a[p1.X, p1.Y])
                        {
                            i2 = i;
                            j2 = j;
                            count = 1;
                            break;
                        }
                    }
                }
            }
            swap(a, p2.X, p2.Y, i2, j2);
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (refeshMatrix): " + ex.ToString());
        }
    }

    /// <summary>
    /// Compacts the tiles in one of 21 patterns chosen by Player.Instance.Level %
    /// Define.MAX_LEVEL_TYPE; any other value, 0 among them, leaves the grid as is. Each fixZone
    /// call slides tiles one way within a zone: the whole area, one of two halves, or one of four
    /// quarters. Patterns that test FrequencyFixMatrix % 2 swap their directions on alternate
    /// calls, and the counter rises on every call, so the board shifts back and forth as pairs go.
    /// </summary>
    public void FixMatrix(int[, ] a, int level)
    {
        try
        {
            FrequencyFixMatrix++;
            var typeFixMatrix = Player.Instance.Level % Define.MAX_LEVEL_TYPE;
            if (typeFixMatrix == 1)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
            }
            else if (typeFixMatrix == 2)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
            }
            else if (typeFixMatrix == 3)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
            }
            else if (typeFixMatrix == 4)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
            }
            else if (typeFixMatrix == 5)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, FrequencyFixMatrix % 2 == 0 ? DIR_DOWN : DIR_UP);
            }
            else if (typeFixMatrix == 6)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY, FrequencyFixMatrix % 2 == 0 ? DIR_RIGHT : DIR_LEFT);
            }
            else if (typeFixMatrix == 7)
            {
                // In split patterns the first zone ends at ROW_DISPLAY / 2 and the second starts
                // at ROW_DISPLAY - ROW_DISPLAY / 2; column splits use the same form.
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_UP);
                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
            }
            else if (typeFixMatrix == 8)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_DOWN);
                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
            }
            else if (typeFixMatrix == 9)
            {
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_LEFT);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
            }
            else if (typeFixMatrix == 10)
            {
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_RIGHT);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
            }
            else if (typeFixMatrix == 11)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_UP);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_DOWN);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
                }
            }
            else if (typeFixMatrix == 12)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_LEFT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_RIGHT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
                }
            }
            else if (typeFixMatrix == 13)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_RIGHT);
                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
            }
            else if (typeFixMatrix == 14)
            {
                fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_LEFT);
                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
            }
            else if (typeFixMatrix == 15)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_RIGHT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_LEFT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
                }
            }
            else if (typeFixMatrix == 16)
            {
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_UP);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
            }
            else if (typeFixMatrix == 17)
            {
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_DOWN);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
            }
            else if (typeFixMatrix == 18)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_UP);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY, DIR_DOWN);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
                }
            }
            else if (typeFixMatrix == 19)
            {
                // Each quarter gets two slides in turn, so its tiles pack along both directions.
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_LEFT);
                fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_UP);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_RIGHT);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_UP);

                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_LEFT);
                fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_DOWN);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
                fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
            }
            else if (typeFixMatrix == 20)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_LEFT);
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_UP);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_RIGHT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_UP);

                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_LEFT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_DOWN);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_RIGHT);
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_DOWN);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_LEFT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_DOWN);

                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_RIGHT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_UP);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
                }
            }
            else if (typeFixMatrix == 21)
            {
                if (FrequencyFixMatrix % 2 == 0)
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_RIGHT);
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_DOWN);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_RIGHT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_UP);

                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_LEFT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_DOWN);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_LEFT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_UP);
                }
                else
                {
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_LEFT);
                    fixZone(a, 1, 1, COL_DISPLAY / 2, ROW_DISPLAY / 2, DIR_UP);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_LEFT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, 1, COL_DISPLAY, ROW_DISPLAY / 2, DIR_DOWN);

                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_RIGHT);
                    fixZone(a, 1, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY / 2, ROW_DISPLAY, DIR_UP);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_RIGHT);
                    fixZone(a, COL_DISPLAY - COL_DISPLAY / 2, ROW_DISPLAY - ROW_DISPLAY / 2, COL_DISPLAY, ROW_DISPLAY, DIR_DOWN);
                }
            }
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (FixMatrix): " + ex.ToString());
        }
    }

    /// <summary>
    /// Repeats passes over the zone, swapping each tile into its neighbour in direction vector when
    /// that neighbour is an empty display cell, until a pass moves nothing, so tiles slide as far
    /// as they can and pack against the edge or other tiles. Each swap moves a tile one step the
    /// same way, so the loop ends. The neighbour test uses the whole display area, not the zone, so
    /// a tile on the zone's edge can step out of it.
    /// </summary>
    public void fixZone(int[, ] a, int i1, int j1, int i2, int j2, int vector)
    {
        try
        {
            int i, j;
            int ii, jj;
            bool done;
            do
            {
                done = true;
                for (i = i1; i <= i2; i++)
                {
                    for (j = j1; j <= j2; j++)
                    {
                        if (a[i, j] > 0)
                        {
                            ii = i + Define.UU[vector];
                            jj = j + Define.VV[vector];
                            if (ii >= 1 && ii <= COL_DISPLAY)
                                if (jj >= 1 && jj <= ROW_DISPLAY)
                                    if (a[ii, jj] == 0)
                                    {
                                        swap(a, i, j, ii, jj);
                                        done = false;
                                    }
                        }
                    }
                }
            }
            while (!done);
        }
        catch (Exception ex)
        {
            DebugLog.Log("Exception (fixZone): " + ex.ToString());
        }
    }

    public void swap(int[, ] a, int i1, int j1, int i2, int j2)
    {
        int tmp = a[i1, j1];
        a[i1, j1] = a[i2, j2];
        a[i2, j2] = tmp;
    }

    private Point2D findCentre(int i, int j)
    {
        // Pixel centre of cell (i, j): X grows with the column and Y falls as the row grows, and
        // >> 1 halves the cell size. With a cell width of 40, column 2 centres at START_X + 100.
        return new Point2D(START_X + i * Define.CELL_WIDTH + (Define.CELL_WIDTH >> 1), START_Y - j * Define.CELL_HEIGHT + (Define.CELL_HEIGHT >> 1));
    }
}

/// <summary>
/// Phases handled by SetState. Only NORMAL accepts clicks, DRAW_LINK lasts until TriggerLinkDone,
/// GAME_HINT drops back to NORMAL once a pair is highlighted, and GAME_WIN and GAME_LOSE stop the
/// countdown.
/// </summary>
internal enum BOARD_STATE
{
    NORMAL,
    DRAW_LINK,
    GAME_HINT,
    GAME_BOMB,
    GAME_WIN,
    GAME_LOSE
}

/// <summary>
/// A cell of the board as [column, row]. A value type, so Board can change the selection points in
/// place.
/// </summary>
public struct Point2D
{
    public int X;
    public int Y;

    public Point2D(int x, int y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Copies another point; SetPosSelected uses it to make the second pick the new first.
    /// </summary>
    public Point2D(Point2D point)
    {
        X = point.X;
        Y = point.Y;
    }
}
