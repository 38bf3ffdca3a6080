/*
 * Checks the board and pieces of a small level through the printed screen text, in which each row
 * lists its cells as dots, the hole as blank space and a covered cell as its piece's letter. Each
 * test starts the host on the same level with StartSmall, then drags, places, resets or guides
 * pieces and reads the rows and the piece-position line that the host prints.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    // Cells x 0..2, y 0..2 with a hole at (1,1); pieces start at (5,0), (7,0) and (9,0).
    // A Right from (0,2), B Down from (0,1) and C Right_Up from (1,0) cover it.
    private static readonly string[] Small = {
        "stars 30 20 10", "grid 0 2", "###", "#.#", "###", "route 5 0 Right", "route 7 0 Down", "route 9 0 Right_Up" };

    /// <summary>
    /// The loader ignores the requested path, so whichever level "play" loads is the Small board.
    /// </summary>
    private static string StartSmall()
    {
        Play.Start("CurrentLevel=1\nStarsEasy=3");
        Resources.Loader = path => () => Program.BuildLevel(Small);
        return Program.Run("play");
    }

    /// <summary>
    /// Index 0 is A, which starts at (5,0) and is the piece that Place(0, 2) reports as "A at (0
    /// 2)".
    /// </summary>
    private static Routes Piece(int index) => ManualSingleton<Level>.Instance.GetComponentsInChildren<Routes>()[index];

    [Fact]
    public void ADropCoversTheRuleCellsOnAFreeCellAndGoesBackElsewhere()
    {
        Assert.Contains("   2  .  .  .", StartSmall());
        var screen = Play.Drop(5, 0, 0, 2);
        Assert.Contains("   2  A  A  A", screen);
        Assert.Contains("A at (0 2) placed", screen);
        // (1,2) is already covered by A, so B goes back to (7,0).
        Assert.Contains("B at (7 0),", Play.Drop(7, 0, 1, 2));
        // (1,1) is the hole.
        Assert.Contains("B at (7 0),", Play.Drop(7, 0, 1, 1));
        screen = Play.Drop(7, 0, 4, 4);
        Assert.Contains("B at (7 0),", screen);
        Assert.Contains("   1  .     .", screen);
    }

    [Fact]
    public void TheGuideFollowsTheDraggedPiece()
    {
        StartSmall();
        // A position of (0, 1.2) is guided as cell (0,1), so the guide marks the cells that B's
        // Down route covers, (0,1) and (0,0).
        Piece(1).transform.position = new Vector3(0f, 1.2f);
        ManualSingleton<Level>.Instance.Guide(Piece(1));
        var screen = Program.Run("wait 0");
        Assert.Contains("   1  +     .", screen);
        Assert.Contains("   0  +  .  .", screen);
        // Over the hole, no guide cells are marked.
        Piece(1).transform.position = new Vector3(1f, 1f);
        ManualSingleton<Level>.Instance.Guide(Piece(1));
        Assert.DoesNotContain("+", Program.Run("wait 0"));
    }

    [Fact]
    public void APlaceCancelsTheResetStillRunning()
    {
        StartSmall();
        // The move back is still running when Place is called, yet after half a second A stays at
        // (0 2).
        Piece(0).Reset();
        Piece(0).Place(0, 2);
        Assert.Contains("A at (0 2)", Program.Run("wait 0.5"));
    }

    [Fact]
    public void RemoveAndRestartFreeTheCells()
    {
        StartSmall();
        Play.Drop(5, 0, 0, 2);
        Play.Drop(7, 0, 0, 1);
        // Dragging A off the board sends it back to (5,0) and frees row 2, while B stays placed.
        var screen = Play.Drop(0, 2, 4, 4);
        Assert.Contains("   2  .  .  .", screen);
        Assert.Contains("A at (5 0), B at (0 1) placed", screen);
        screen = Program.Run("restart");
        Assert.Contains("A at (5 0), B at (7 0), C at (9 0)\n", screen);
        Assert.Contains("   2  .  .  .\n   1  .     .\n   0  .  .  .\n", screen);
    }

    [Fact]
    public void CoveringTheLastCellPostsCompletedOnce()
    {
        StartSmall();
        var completed = 0;
        EventDispatcher.Instance.RegisterListener(EventID.Completed, _ => completed++);
        Play.Drop(5, 0, 0, 2);
        Play.Drop(7, 0, 0, 1);
        Assert.Equal(0, completed);
        // C covers the last three free cells, (1,0), (2,0) and (2,1).
        Play.Drop(9, 0, 1, 0);
        // Placing A again on the finished board leaves the count at one.
        ManualSingleton<Level>.Instance.Place(Piece(0));
        Assert.Equal(1, completed);
        Assert.Contains("complete: 3 stars", Program.Run("wait 3"));
    }
}
