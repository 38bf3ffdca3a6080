using System;
using System.IO;
using UnityEngine;

// The stand-in engine is one shared state: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Starts the host afresh on a PlayerPrefs file of the test's own, holding the given lines.
    public static string Start(string prefs = "")
    {
        PlayerPrefs.Path = Path.GetTempFileName();
        File.WriteAllText(PlayerPrefs.Path, prefs);
        return Program.Start();
    }

    // Drags a piece from its cell so that it is let go over the cell (toX, toY).
    public static string Drop(int fromX, int fromY, int toX, int toY) => Program.Run("drag " + fromX + " " + fromY + " " + toX + " " + (toY - 1));

    // What the game printed while action ran.
    public static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
