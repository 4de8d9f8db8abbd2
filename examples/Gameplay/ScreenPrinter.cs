// The start program: does the Unity editor's/player's part (builds the scene and prefabs, runs
// frames, types input, prints the screen). This file prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns scene state into text in this order: the board header and booster counts, the tile grid,
/// the base buttons, then each open panel from bottom to top, and finally any pending native
/// dialog.
/// </summary>
public static class ScreenPrinter
{
    public static string Render()
    {
        StringBuilder sb = new StringBuilder();
        Board board = Board.Instance;
        // Without a board there are also no open panels, since OpenPanels needs the board too, but
        // a pending native dialog is still printed.
        if (board == null || board.TextLevel == null)
        {
            sb.AppendLine("(no board)");
        }
        else
        {
            // TimeLevel is rounded with Mathf.RoundToInt, which rounds halves to even, so 12.5
            // shows as 12.
            sb.AppendLine(board.TextLevel.text + "   Pairs: " + board.TextPairable.text + "   Time left: " + Mathf.RoundToInt(board.TimeLevel));
            sb.AppendLine("Hint " + Count(board.ButtonHint) + "   Bomb " + Count(board.ButtonBomb)
                + "   TimePlus " + Count(board.ButtonTimePlus) + "   Refesh " + Count(board.ButtonRefesh));
            Grid(sb, board);
            List<string> buttons = new List<string>();
            // Only the active base children contribute here, and only their buttons are collected;
            // panels are described separately below.
            foreach (Transform child in board.ParentTranformCanvas)
            {
                if (child.gameObject.activeSelf && IsBase(child.gameObject))
                {
                    Walk(child.gameObject, null, buttons);
                }
            }
            sb.AppendLine("Buttons: " + string.Join(" ", buttons));
        }
        foreach (GameObject panel in OpenPanels())
        {
            sb.AppendLine("[" + Name(panel) + "]");
            Describe(sb, panel, "  ");
        }
        MobileNativeDialog pending = MobileNativeDialog.Pending;
        if (pending != null)
        {
            sb.AppendLine("[Native dialog] " + pending.Title + ": " + pending.Message + "   (yes / no)");
        }
        return sb.ToString();
    }

    /// <summary>Active children of the canvas that are not the board, HUD or store: bottom first.</summary>
    public static List<GameObject> OpenPanels()
    {
        List<GameObject> panels = new List<GameObject>();
        Board board = Board.Instance;
        if (board != null && board.ParentTranformCanvas != null)
        {
            foreach (Transform child in board.ParentTranformCanvas)
            {
                if (child.gameObject.activeSelf && !IsBase(child.gameObject))
                {
                    panels.Add(child.gameObject);
                }
            }
        }
        return panels;
    }

    /// <summary>The object's name without the "(Clone)" that Instantiate adds.</summary>
    public static string Name(GameObject go)
    {
        return go.name.Replace("(Clone)", "").Trim();
    }

    static bool IsBase(GameObject go)
    {
        // Compares the cleaned name with BaseObjects, so "PanelWin(Clone)" counts as a panel while
        // "Board" does not.
        return GameplayScene.BaseObjects.Contains(Name(go));
    }

    static string Count(Button button)
    {
        // Returns the button's first Text as its count, or "?" when it has none.
        Text text = button.GetComponentInChildren<Text>();
        return text == null ? "?" : text.text;
    }

    static void Grid(StringBuilder sb, Board board)
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // COL_DISPLAY and ROW_DISPLAY are private fields on Board, read through reflection; a size
        // of zero or less prints no grid.
        int cols = (int)typeof(Board).GetField("COL_DISPLAY", flags).GetValue(board);
        int rows = (int)typeof(Board).GetField("ROW_DISPLAY", flags).GetValue(board);
        if (cols <= 0 || rows <= 0)
        {
            return;
        }
        // Indexes run from 0 to cols+1 and rows+1 so border points fit, but only 1..cols and
        // 1..rows are printed; for example, 16×9 gives an 18×11 array.
        string[,] cells = new string[cols + 2, rows + 2];
        foreach (PikachuControl pc in board.ParentTranformPikachu.GetComponentsInChildren<PikachuControl>())
        {
            if (!pc.gameObject.activeInHierarchy || pc.Point.X < 0 || pc.Point.X > cols + 1 || pc.Point.Y < 0 || pc.Point.Y > rows + 1)
            {
                continue;
            }
            // Every cell is four characters: for example, type 7 is " 07 ", or "<07>" while its
            // PikachuHint state plays.
            string type = pc.Type.ToString("00");
            Animator animator = pc.GetComponent<Animator>();
            bool hint = animator != null && animator.IsPlaying && animator.State == "PikachuHint";
            cells[pc.Point.X, pc.Point.Y] = hint ? "<" + type + ">" : " " + type + " ";
        }
        // The selected tile keeps its two digits between brackets, so " 07 " becomes "[07]". This
        // applies only when Point1st is past row and column 0 and that cell holds a tile.
        if (Board.Point1st.X > 0 && Board.Point1st.Y > 0 && cells[Board.Point1st.X, Board.Point1st.Y] != null)
        {
            cells[Board.Point1st.X, Board.Point1st.Y] = "[" + cells[Board.Point1st.X, Board.Point1st.Y].Substring(1, 2) + "]";
        }
        // Column numbers are right-aligned in three characters plus a space, matching the
        // four-character cells; the row labels take two characters plus a space, matching this
        // leading "   ".
        sb.Append("   ");
        for (int c = 1; c <= cols; c++)
        {
            sb.Append(c.ToString().PadLeft(3) + " ");
        }
        sb.AppendLine();
        for (int r = 1; r <= rows; r++)
        {
            sb.Append(r.ToString().PadLeft(2) + " ");
            for (int c = 1; c <= cols; c++)
            {
                // Empty cells print " .. " so the columns stay aligned.
                sb.Append(cells[c, r] ?? " .. ");
            }
            sb.AppendLine();
        }
    }

    /// <summary>A panel's texts and buttons; each item of a scroll list on its own numbered line.</summary>
    static void Describe(StringBuilder sb, GameObject panel, string indent)
    {
        List<string> texts = new List<string>();
        List<string> buttons = new List<string>();
        List<GameObject> lists = new List<GameObject>();
        // Walk hands back scroll containers instead of entering them, so their items are printed
        // afterwards, one numbered line each, with the two lists cleared before every item.
        Walk(panel, texts, buttons, lists);
        if (texts.Count > 0)
        {
            sb.AppendLine(indent + string.Join(" | ", texts));
        }
        if (buttons.Count > 0)
        {
            sb.AppendLine(indent + "Buttons: " + string.Join(" ", buttons));
        }
        foreach (GameObject list in lists)
        {
            int n = 0;
            foreach (Transform item in list.transform)
            {
                if (!item.gameObject.activeSelf)
                {
                    continue;
                }
                texts.Clear();
                buttons.Clear();
                Walk(item.gameObject, texts, buttons);
                sb.AppendLine(indent + "#" + (++n) + " " + string.Join(" | ", texts) + "   " + string.Join(" ", buttons));
            }
        }
    }

    /// <summary>
    /// Depth-first over active objects. A Button stops the descent, so its own label is never
    /// counted as a text; texts are collected only when a texts list is given, scroll lists stop
    /// the walk only when a lists list is given, and children named Tiles are skipped.
    /// </summary>
    static void Walk(GameObject go, List<string> texts, List<string> buttons, List<GameObject> lists = null)
    {
        if (!go.activeSelf)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            Text label = go.GetComponentInChildren<Text>();
            string name = Name(go);
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                name += "[" + label.text + "]";
            }
            // For example, a non-interactable ButtonHint labelled 0 prints as
            // ButtonHint[0](greyed).
            buttons.Add(button.interactable ? name : name + "(greyed)");
            return;
        }
        Text text = go.GetComponent<Text>();
        if (text != null && texts != null && !string.IsNullOrEmpty(text.text))
        {
            texts.Add(text.text.Replace("\n", " "));
        }
        if (lists != null && (go.GetComponent<Scrollable>() != null || go.GetComponent<ScrollableVertical>() != null))
        {
            lists.Add(go);
            return;
        }
        foreach (Transform child in go.transform)
        {
            if (Name(child.gameObject) != "Tiles")
            {
                Walk(child.gameObject, texts, buttons, lists);
            }
        }
    }
}
