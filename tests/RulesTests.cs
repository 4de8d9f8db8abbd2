using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the level rests on, on boards laid out by hand (17 x 8 with the empty border).
/// </summary>
public class RulesTests : GameTest
{
    static int[,] Grid(params (int i, int j, int type)[] tiles)
    {
        int[,] a = new int[17, 8];
        foreach (var t in tiles)
            a[t.i, t.j] = t.type;
        return a;
    }

    [Fact]
    public void PathsTurnAtMostTwice()
    {
        Board board = Play();
        // Straight, no turn: the path holds just the two ends.
        Assert.Equal(2, board.checkPath(Grid((2, 3, 5), (6, 3, 5)), 2, 3, 6, 3).Count);
        // One turn.
        Assert.Equal(3, board.checkPath(Grid((2, 3, 5), (6, 5, 5)), 2, 3, 6, 5).Count);
        // Two turns, around a tile in the way.
        List<Point2D> path = board.checkPath(Grid((2, 3, 5), (6, 3, 5), (4, 3, 1)), 2, 3, 6, 3);
        Assert.Equal(4, path.Count);
        Assert.Equal(new Point2D(6, 3), path[0]);
        Assert.Equal(new Point2D(2, 3), path[3]);
        // Around the outside, through the empty border.
        int[,] edge = Grid((1, 1, 5), (15, 1, 5), (8, 1, 1), (1, 2, 1), (15, 2, 1));
        List<Point2D> around = board.checkPath(edge, 1, 1, 15, 1);
        Assert.Equal(4, around.Count);
        Assert.Contains(around, p => p.Y == 0);
        // Walled in: no path.
        Assert.Null(board.checkPath(Grid((5, 3, 5), (4, 3, 1), (6, 3, 1), (5, 2, 1), (5, 4, 1), (9, 3, 5)), 5, 3, 9, 3));
        // Three turns are refused: a zigzag needs them.
        int[,] zig = Grid((2, 2, 5), (3, 2, 1), (2, 3, 1), (5, 5, 5), (4, 5, 1), (5, 4, 1));
        Assert.Null(board.checkPath(zig, 2, 2, 5, 5));
        zig[3, 2] = 0;
        Assert.Equal(4, board.checkPath(zig, 2, 2, 5, 5).Count);
        // Different types, the same cell, or an empty cell never link.
        Assert.Null(board.checkPath(Grid((2, 3, 5), (3, 3, 6)), 2, 3, 3, 3));
        Assert.Null(board.checkPath(Grid((2, 3, 5)), 2, 3, 2, 3));
        Assert.Null(board.checkPath(Grid((2, 3, 5)), 2, 3, 3, 3));
    }

    [Fact]
    public void GravityFollowsTheLevel()
    {
        Board board = Play();
        int[,] Fall(int level)
        {
            Player.Instance.Level = level;
            int[,] a = Grid((3, 1, 7), (3, 4, 8), (10, 5, 9), (12, 6, 4));
            board.FixMatrix(a, level);
            return a;
        }
        int[,] down = Fall(1);
        Assert.Equal((7, 8), (down[3, 5], down[3, 6]));
        int[,] up = Fall(2);
        Assert.Equal((7, 8), (up[3, 1], up[3, 2]));
        int[,] right = Fall(3);
        Assert.Equal((7, 8, 9, 4), (right[15, 1], right[15, 4], right[15, 5], right[15, 6]));
        int[,] left = Fall(4);
        Assert.Equal((7, 8, 9), (left[1, 1], left[1, 4], left[1, 5]));
        // Level 7 splits the rows: the upper half rises, the lower half falls.
        int[,] split = Fall(7);
        Assert.Equal((7, 8, 9, 4), (split[3, 1], split[3, 6], split[10, 6], split[12, 6]));
    }

    [Fact]
    public void NewBoardOnA4To3Screen()
    {
        Host.SetScreen(1024, 768);
        Board board = Play();
        int[,] cells = Cells(board);
        Assert.Equal((14, 10), (cells.GetLength(0), cells.GetLength(1)));
        var types = cells.Cast<int>().Where(t => t > 0).GroupBy(t => t).ToList();
        Assert.Equal(24, types.Count);
        Assert.All(types, g => Assert.Equal(4, g.Count()));
    }
}
