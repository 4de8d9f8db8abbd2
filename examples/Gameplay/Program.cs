// The start program: does the Unity editor's/player's part (builds the scene and prefabs, runs
// frames, types input, prints the screen). This file runs the frames and takes typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the scene, then applies console lines one at a time through Input and prints the screen
/// after each line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed at start and for "?"; the grid legend matches the cell forms that ScreenPrinter.Grid
    /// draws.
    /// </summary>
    public const string Help =
        "Inputs, one a line:\n" +
        "  C R        click the tile at column C, row R\n" +
        "  NAME [N]   click a button by name (with or without \"Button\") or by its label, e.g. Hint,\n" +
        "             Close, OK; the topmost panel wins; N picks the Nth match there (Buy 3)\n" +
        "  open PanelExit  open the exit panel (a scene outside these scripts does in the game)\n" +
        "  back       press the back key\n" +
        "  yes | no   answer the native dialog (otherwise: the button Yes/No)\n" +
        "  wait N     let N seconds pass\n" +
        "  resume     resume the app (OnApplicationPause(false))\n" +
        "  ?          this list\n" +
        "  quit\n" +
        "Grid: type per cell, .. empty, [..] selected, <..> hint showing.";

    public static void Main()
    {
        Host.Echo = true;
        // Register has to come first, because the "Gameplay" builder is only known to Host after
        // it runs; one second of frames passes before the first print.
        GameplayScene.Register();
        Host.LoadScene("Gameplay");
        Host.RunSeconds(1f);
        Console.WriteLine(Help);
        Console.WriteLine(ScreenPrinter.Render());
        string line;
        // The loop ends on end of input (ReadLine returns null), on "quit" typed in any case, or
        // when the game sets Host.QuitRequested.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
            {
                break;
            }
            Console.WriteLine("> " + line);
            string message;
            // An exception from any command is printed as a message instead of ending the session.
            try
            {
                message = Input(line);
            }
            catch (Exception e)
            {
                message = "error: " + e;
            }
            if (message != null)
            {
                Console.WriteLine(message);
            }
            Console.WriteLine(Host.QuitRequested ? "(the application quit)" : ScreenPrinter.Render());
        }
    }

    /// <summary>Applies one typed line and lets the frames run on; returns a message, or null.</summary>
    public static string Input(string line)
    {
        // Splits on spaces and tabs and drops empty entries, so "  3   4 " gives two words.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        string cmd = words[0].ToLowerInvariant();
        int c, r;
        float seconds;
        string message = null;
        // Two integers are taken as a tile click before any name is tried, so "3 4" clicks column
        // 3, row 4, and numeric input never reaches ClickButton.
        if (words.Length == 2 && int.TryParse(words[0], out c) && int.TryParse(words[1], out r))
        {
            message = ClickTile(c, r);
        }
        else if (cmd == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Host.RunSeconds(seconds);
            return null;
        }
        else if (cmd == "?")
        {
            return Help;
        }
        else if (cmd == "open" && words.Length == 2 && words[1].Equals("PanelExit", StringComparison.OrdinalIgnoreCase))
        {
            // Nothing in the scripts opens the exit panel; in Unity a scene that is not here holds it.
            ObjectPoolExtensions.Spawn(Resources.Load<GameObject>("Refaps/Component/PanelExit"), Board.Instance.ParentTranformCanvas);
        }
        else if (cmd == "back")
        {
            Host.PressKey(KeyCode.Escape);
        }
        else if ((cmd == "yes" || cmd == "no") && MobileNativeDialog.Pending != null)
        {
            MobileNativeDialog.Answer(cmd == "yes" ? MNDialogResult.YES : MNDialogResult.NO);
        }
        else if (cmd == "resume")
        {
            Host.Send("OnApplicationPause", false);
        }
        else
        {
            int index = 1;
            // A trailing number picks among duplicates ("Buy 3" means name Buy, index 3). More
            // than two words, or a second word that is not an integer, is rejected before any
            // frames run.
            if (words.Length > 2 || (words.Length == 2 && !int.TryParse(words[1], out index)))
            {
                return "unknown input: " + line + " (type ?)";
            }
            message = ClickButton(words[0], index);
        }
        // Unscaled frames (a dialog may stop time): links (0.2 s) and bombs (0.5 s) finish, a hint
        // (1 s) still shows.
        Host.RunSeconds(0.8f);
        return message;
    }

    static string ClickTile(int column, int row)
    {
        Board board = Board.Instance;
        // Takes the first active tile whose Point equals the typed column and row; inactive tiles
        // are ignored.
        PikachuControl tile = board == null ? null : board.ParentTranformPikachu.GetComponentsInChildren<PikachuControl>()
            .FirstOrDefault(pc => pc.gameObject.activeInHierarchy && pc.Point.X == column && pc.Point.Y == row);
        if (tile == null)
        {
            return "no tile at " + column + " " + row;
        }
        return Host.Click(tile.GetComponent<Button>()) ? null : "the tile did not take the click";
    }

    /// <summary>Looks in the open panels, topmost first, then in the rest of the scene.</summary>
    static string ClickButton(string name, int index)
    {
        string wanted = Key(name);
        // Search order: the open panels, reversed so that the last and topmost is tried first,
        // then Host.Roots. The first place with any match decides, even when the index is out of
        // range there.
        List<GameObject> places = ScreenPrinter.OpenPanels();
        places.Reverse();
        places.AddRange(Host.Roots);
        foreach (GameObject place in places)
        {
            List<Button> found = place.GetComponentsInChildren<Button>()
                .Where(b => b.gameObject.activeInHierarchy && (Key(b.gameObject.name) == wanted || Label(b) == wanted)).ToList();
            if (found.Count == 0)
            {
                continue;
            }
            if (index < 1 || index > found.Count)
            {
                return "only " + found.Count + " " + name + " in " + ScreenPrinter.Name(place);
            }
            Button button = found[index - 1];
            return Host.Click(button) ? null : ScreenPrinter.Name(button.gameObject) + " is greyed";
        }
        return "no button " + name + " on screen";
    }

    static string Label(Button button)
    {
        // The first Text under the button is compared trimmed and lowercased, so typing OK or ok
        // matches a button labelled OK.
        Text text = button.GetComponentInChildren<Text>();
        return text == null ? null : text.text.Trim().ToLowerInvariant();
    }

    static string Key(string name)
    {
        // Drops "(Clone)", trims, lowercases and strips a leading "button", so "ButtonHint",
        // "Hint" and "ButtonHint(Clone)" all give "hint".
        string key = name.Replace("(Clone)", "").Trim().ToLowerInvariant();
        return key.StartsWith("button") ? key.Substring(6) : key;
    }
}
