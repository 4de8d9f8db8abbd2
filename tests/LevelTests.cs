using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void StartLevel()
    {
        Board board = Play();
        int[,] cells = Cells(board);
        Assert.Equal(17, cells.GetLength(0));
        Assert.Equal(8, cells.GetLength(1));
        var types = Enumerable.Range(1, 15).SelectMany(i => Enumerable.Range(1, 6).Select(j => cells[i, j])).GroupBy(t => t).ToList();
        Assert.Equal(23, types.Count);
        Assert.Equal(22, types.Count(g => g.Count() == 4));
        Assert.Equal(2, types.Single(g => g.Count() != 4).Count());
        Assert.Equal("Level 1", board.TextLevel.text);
        Assert.True(int.Parse(board.TextPairable.text) > 0);
        Assert.Equal("3", board.ButtonHint.GetComponentInChildren<Text>().text);
        float before = board.TimeLevel;
        Host.RunSeconds(2);
        Assert.InRange(before - board.TimeLevel, 1.9f, 2.1f);
    }
}
