/*
 * Plays level 1 by clicking tiles through Host or typing their cells, and checks the board's int
 * array against the tile objects, the supply counts, the score and the timers. Cells returns the
 * Board's own array through reflection, so a local taken at the start reflects every later move,
 * and tests can write into it to set up a position. findCheat, findPairable, checkPath and IsNoway
 * are called directly to pick pairs and to check results.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of a level, played through the start as a user types them.
/// </summary>
public class LevelTests : GameTest
{
    static List<PikachuControl> Tiles(Board board)
    {
        return board.ParentTranformPikachu.GetComponentsInChildren<PikachuControl>().ToList();
    }

    static string Supply(Button button)
    {
        return button.GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Link lines are Image objects named Line under the same parent as the tiles.
    /// </summary>
    static bool IsLine(Image image)
    {
        return image.gameObject.name.StartsWith("Line");
    }

    /// <summary>
    /// Typing a cell as X and Y with a space, such as 3 3, selects the tile at that point.
    /// </summary>
    static string Cell(Point2D p)
    {
        return p.X + " " + p.Y;
    }

    [Fact]
    public void StartLevel()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        // The loops below read only indices 1 to 15 and 1 to 6 of this 17 by 8 array, a 15 by 6
        // area of 90 cells.
        Assert.Equal(17, cells.GetLength(0));
        Assert.Equal(8, cells.GetLength(1));
        var types = Enumerable.Range(1, 15).SelectMany(i => Enumerable.Range(1, 6).Select(j => cells[i, j])).GroupBy(t => t).ToList();
        // The 90 tiles come as 22 types of 4 (88 tiles) plus one type of 2.
        Assert.Equal(23, types.Count);
        Assert.Equal(22, types.Count(g => g.Count() == 4));
        Assert.Equal(2, types.Single(g => g.Count() != 4).Count());
        Assert.Equal(90, Tiles(board).Count);
        Assert.All(Tiles(board), pc => Assert.Equal(cells[pc.Point.X, pc.Point.Y], pc.Type));
        Assert.Equal("Level 1", board.TextLevel.text);
        Assert.Equal(board.findPairable(cells) + "", board.TextPairable.text);
        Assert.All(new[] { board.ButtonHint, board.ButtonBomb, board.ButtonTimePlus, board.ButtonRefesh }, b => Assert.Equal("3", Supply(b)));
        float before = board.TimeLevel;
        Host.RunSeconds(2);
        // Two seconds of frames take about two seconds off the timer, and the progress bar's x
        // scale equals the fraction of time left.
        Assert.InRange(before - board.TimeLevel, 1.9f, 2.1f);
        Assert.InRange(board.ImageTimeProgress.localScale.x, 0.99f * board.TimeLevel / before, 1.01f * board.TimeLevel / before);
    }

    [Fact]
    public void MatchRemovesTheLinkedPairAfterTheLink()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        List<Point2D> pair = board.findCheat(cells);
        PikachuControl first = Tiles(board).Single(pc => pc.Point.X == pair[0].X && pc.Point.Y == pair[0].Y);
        PikachuControl second = Tiles(board).Single(pc => pc.Point.X == pair[1].X && pc.Point.Y == pair[1].Y);
        Host.Click(first.GetComponent<Button>());
        Host.Click(second.GetComponent<Button>());
        // After 0.1 s the link is still shown: both tiles remain, the first plays PikachuPair and
        // a line is drawn.
        Host.RunSeconds(0.1f);
        Assert.Equal(90, Tiles(board).Count);
        Assert.Equal("PikachuPair", first.GetComponent<Animator>().State);
        Assert.Contains(board.ParentTranformPikachu.GetComponentsInChildren<Image>(), IsLine);
        // Hint, bomb and refresh wait until the link is done.
        Host.Click(board.ButtonHint);
        Host.Click(board.ButtonBomb);
        Host.Click(board.ButtonRefesh);
        // At 0.25 s in total the link is over: the pair is gone, the score rises by 2, the line is
        // removed and no supply was spent.
        Host.RunSeconds(0.15f);
        Assert.All(new[] { board.ButtonHint, board.ButtonBomb, board.ButtonRefesh }, b => Assert.Equal("3", Supply(b)));
        Assert.DoesNotContain(first, Tiles(board));
        Assert.Equal(88, Tiles(board).Count);
        Assert.Equal(2, board.ScoreLevel);
        Assert.DoesNotContain(board.ParentTranformPikachu.GetComponentsInChildren<Image>(), IsLine);
        // Level 1 lets the tiles fall: no column keeps a gap under a tile.
        for (int i = 1; i <= 15; i++)
            for (int j = 1; j < 6; j++)
                Assert.False(cells[i, j] > 0 && cells[i, j + 1] == 0);
        Assert.Equal(board.findPairable(cells) + "", board.TextPairable.text);
        Assert.All(Tiles(board), pc => Assert.Equal(cells[pc.Point.X, pc.Point.Y], pc.Type));
    }

    [Fact]
    public void SelectionRules()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        List<PikachuControl> tiles = Tiles(board);
        PikachuControl a = tiles[0];
        // other has a different type and no path from a, so choosing it cannot make a match.
        PikachuControl other = tiles.First(pc => pc.Type != a.Type && board.checkPath(cells, a.Point.X, a.Point.Y, pc.Point.X, pc.Point.Y) == null);
        Type(Cell(a.Point));
        Type(Cell(a.Point));
        Assert.Equal(-1, Board.Point1st.X);
        // Choosing the same tile twice cleared the selection above, shown by X of -1; now a failed
        // second choice becomes the new first choice instead of being kept as a second.
        Type(Cell(a.Point));
        Type(Cell(other.Point));
        Assert.Equal(other.Point, Board.Point1st);
        Assert.Equal(-1, Board.Point2st.X);
        Assert.Equal(90, Tiles(board).Count);
    }

    [Fact]
    public void DeadEndReshufflesByItself()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        // Clearing the board's own array leaves only the four tiles set below.
        System.Array.Clear(cells);
        // A checkerboard in the corner: no tile reaches its twin in two turns.
        cells[1, 5] = 1; cells[2, 6] = 1; cells[2, 5] = 2; cells[1, 6] = 2;
        Assert.True(board.IsNoway(cells));
        // Setting NORMAL alone reshuffles this dead end in place: afterwards a pair exists, the
        // four types are kept and the refresh sound plays.
        board.SetState(BOARD_STATE.NORMAL);
        Assert.False(board.IsNoway(cells));
        Assert.NotNull(board.findCheat(cells));
        Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { cells[1, 5], cells[2, 6], cells[2, 5], cells[1, 6] }.OrderBy(t => t));
        Assert.True(Printed("[Sound] Sounds/Refesh"));
    }

    [Fact]
    public void HintShowsALinkablePair()
    {
        Board board = Play();
        // One hint costs one of the 3, and the two tiles it marks must be linkable.
        Type("Hint");
        Assert.Equal(2, Player.Instance.AmountHint);
        List<PikachuControl> hinted = Tiles(board).Where(pc => pc.GetComponent<Animator>().State == "PikachuHint").ToList();
        Assert.Equal(2, hinted.Count);
        Assert.NotNull(board.checkPath(Cells(board), hinted[0].Point.X, hinted[0].Point.Y, hinted[1].Point.X, hinted[1].Point.Y));
    }

    [Fact]
    public void EmptySupplyOffersTheRewardedVideo()
    {
        Play();
        Player player = Player.Instance;
        // All supplies are emptied so that each button falls back to the video offer, and refusing
        // it keeps them at 0.
        player.AmountHint = player.AmountBomb = player.AmountTimePlus = player.AmountRefesh = 0;
        foreach (string button in new[] { "Hint", "Bomb", "TimePlus", "Refesh" })
        {
            Type(button);
            ConfirmDialog dialog = Open<ConfirmDialog>();
            Assert.Contains("Watch video", dialog.TextContent.text);
            Type("No");
            Assert.Null(Open<ConfirmDialog>());
        }
        Assert.Equal(0, player.AmountHint + player.AmountBomb + player.AmountTimePlus + player.AmountRefesh);
    }

    [Fact]
    public void BombRemovesAPairOfOneType()
    {
        Board board = Play();
        // A bomb is spent at once and two tiles of one type start PikachuBomb; after 0.6 s they
        // are gone from the tiles and the array, scoring 2 like a match.
        Host.Click(board.ButtonBomb);
        List<PikachuControl> bombed = Tiles(board).Where(pc => pc.GetComponent<Animator>().State == "PikachuBomb").ToList();
        Assert.Equal(2, bombed.Count);
        Assert.Equal(bombed[0].Type, bombed[1].Type);
        Assert.Equal(2, Player.Instance.AmountBomb);
        Host.RunSeconds(0.6f);
        Assert.Equal(88, Tiles(board).Count);
        Assert.Equal(2, board.ScoreLevel);
        Assert.Equal(88, Cells(board).Cast<int>().Count(t => t > 0));
    }

    [Fact]
    public void ExtraTimeNeverPassesTheFullTime()
    {
        Board board = Play();
        float full = board.TimeLevel;
        // From 100 the bonus is added in full; the lower bound allows up to 1.1 s to pass while
        // the command runs.
        board.TimeLevel = 100;
        Type("TimePlus");
        Assert.InRange(board.TimeLevel, 100 + Define.BONUS_TIME_PLUS - 1.1f, 100 + Define.BONUS_TIME_PLUS);
        // From five seconds below full, the bonus is capped at the full time; two uses leave 1 of
        // the 3.
        board.TimeLevel = full - 5;
        Type("TimePlus");
        Assert.InRange(board.TimeLevel, full - 1.1f, full);
        Assert.Equal(1, Player.Instance.AmountTimePlus);
    }

    [Fact]
    public void RefreshReshufflesInPlace()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        // A selected tile and a shown hint are set up first, so refresh runs while both are
        // active.
        Type("3 3");
        Type("Hint");
        int[,] before = (int[,])cells.Clone();
        Type("Refesh");
        Assert.Equal(2, Player.Instance.AmountRefesh);
        // Refresh keeps the same multiset of types and the same filled cells, but changes which
        // type sits where.
        Assert.Equal(before.Cast<int>().OrderBy(t => t), cells.Cast<int>().OrderBy(t => t));
        Assert.Equal(before.Cast<int>().Select(t => t > 0), cells.Cast<int>().Select(t => t > 0));
        Assert.NotEqual(before.Cast<int>(), cells.Cast<int>());
        Assert.All(Tiles(board), pc => Assert.Equal(cells[pc.Point.X, pc.Point.Y], pc.Type));
        Assert.Equal(board.findPairable(cells) + "", board.TextPairable.text);
    }

    [Fact]
    public void BonusButtonRewardsOnlyOnYes()
    {
        Board board = Play();
        Type("Bonus");
        Assert.True(Open<ConfirmDialog>().ButtonYes.gameObject.activeSelf);
        Type("No");
        // No gives nothing; Yes below adds one to each supply, 3 to 4, and the reloaded Player
        // keeps it.
        Assert.Equal(3, Player.Instance.AmountHint);
        Type("Bonus");
        Type("Yes");
        Player player = Player.Instance;
        Assert.Equal(new[] { 4, 4, 4, 4 }, new[] { player.AmountHint, player.AmountBomb, player.AmountTimePlus, player.AmountRefesh });
        Singleton<Player>.Instance = null;
        Assert.Equal(4, Player.Instance.AmountRefesh);
        // Without a loaded video, one frame is enough for the Bonus button to become
        // non-interactable.
        Advertisement.VideoLoaded = false;
        Host.Frame();
        Assert.False(board.ButtonBonus.interactable);
    }

    [Fact]
    public void WinOpensThePanelAndTheNextLevel()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        for (int n = 0; n < 45; n++)
        {
            List<Point2D> pair = board.findCheat(cells);
            Type(Cell(pair[0]));
            Type(Cell(pair[1]));
        }
        PanelWinControl panel = Open<PanelWinControl>();
        // 45 pairs at 2 points each give 90, which moves into ScoreTotal while the level score
        // returns to 0.
        Assert.Equal("90", panel.TextScore.text);
        Assert.Equal(90, Player.Instance.ScoreTotal);
        Assert.Equal(0, board.ScoreLevel);
        // Next advances to level 2 with a new Board, and the level survives a reload of Player.
        Type("Next");
        Assert.Equal(2, Player.Instance.Level);
        Assert.NotSame(board, Board.Instance);
        Assert.Equal("Level 2", Board.Instance.TextLevel.text);
        Singleton<Player>.Instance = null;
        Assert.Equal(2, Player.Instance.Level);
    }

    [Fact]
    public void LoseWhenTimeRunsOut()
    {
        Board board = Play();
        int ads = UM_AdManager.InterstitialsShown;
        board.TimeLevel = 0.5f;
        Host.RunSeconds(1);
        Assert.NotNull(Open<PanelLoseControl>());
        Assert.Equal(0, Time.timeScale);
        Assert.True(Printed("[Sound] Sounds/Lose"));
        Assert.Equal(ads + 1, UM_AdManager.InterstitialsShown);
        // A hint after the loss is refused, so the countdown does not lose the game again.
        Type("Hint");
        Assert.Single(Host.Roots.SelectMany(r => r.GetComponentsInChildren<PanelLoseControl>()));
        Assert.Equal(3, Player.Instance.AmountHint);
        // Replay builds a new Board whose timer restarts near TIME_LEVEL, within the second
        // allowed for the typed command, and time runs again.
        Type("Replay");
        Assert.NotSame(board, Board.Instance);
        Assert.InRange(Board.Instance.TimeLevel, Field<int>(Board.Instance, "TIME_LEVEL") - 1f, Field<int>(Board.Instance, "TIME_LEVEL"));
        Assert.Equal(1, Time.timeScale);
    }
}
