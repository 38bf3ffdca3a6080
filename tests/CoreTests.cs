using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CoreTests
{
    // A 4 x 4 grid, (x, y) from the bottom left, with holes at (1,1) and (3,3).
    private readonly Node[,] Grid = new Node[4, 4];
    private readonly NodeControl Control;

    public CoreTests()
    {
        Control = new NodeControl(Grid, 4, 4);
        for (var x = 0; x < 4; x++)
            for (var y = 0; y < 4; y++)
                if ((x, y) != (1, 1) && (x, y) != (3, 3))
                {
                    Grid[x, y] = new GameObject().AddComponent<Node>();
                    Grid[x, y].transform.position = new Vector3(x, y);
                }
    }

    private static Routes Piece(params Rules[] rules)
    {
        var routes = new GameObject().AddComponent<Routes>();
        typeof(Routes).GetField("_rules", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(routes, rules);
        return routes;
    }

    private static string Cells(IEnumerable<Node> nodes) => string.Join(" ", nodes.Select(n => n.transform.position.x + "," + n.transform.position.y));
    private string[] Arms(Rules rule, int x, int y) => Control.GetEmptyNode(Piece(rule), x, y).Select(Cells).ToArray();

    [Fact]
    public void EachRuleWalksItsArmsFromTheAnchor()
    {
        Assert.Equal(new[] { "0,2", "1,2 2,2 3,2" }, Arms(Rules.Right, 0, 2));
        // Bent: up the column to its end, then right along that row until the hole at (3,3).
        Assert.Equal(new[] { "0,0", "0,1 0,2 0,3 1,3 2,3" }, Arms(Rules.Up_Right, 0, 0));
        // T: each arm repeats the upward run, then turns; the right turn meets the hole at once.
        Assert.Equal(new[] { "2,1", "2,2 2,3 1,3 0,3", "2,2 2,3" }, Arms(Rules.Up_Left_Right, 2, 1));
        Assert.Equal("2,1 2,2 2,3 1,3 0,3 2,2 2,3", Cells(Control.GetNodeArray(Control.GetEmptyNode(Piece(Rules.Up_Left_Right), 2, 1))));
    }

    [Fact]
    public void WalksStopAtAUsedCellAHoleAndTheEdge()
    {
        Grid[2, 0].IsUsed = true;
        Assert.Equal(new[] { "0,0", "1,0" }, Arms(Rules.Right, 0, 0));
        Assert.Equal(new[] { "1,3", "1,2" }, Arms(Rules.Down, 1, 3));
        Assert.Equal(new[] { "3,0", "3,1 3,2", "" }, Arms(Rules.Vertical, 3, 0));
    }

    [Fact]
    public void APostedEventReachesItsListenerUntilRemoved()
    {
        var heard = new List<object>();
        Action<object> listener = heard.Add;
        EventDispatcher.Instance.RegisterListener(EventID.Completed, listener);
        EventDispatcher.Instance.PostEvent(EventID.Completed, 7);
        EventDispatcher.Instance.PostEvent(EventID.Start, 8);
        EventDispatcher.Instance.RemoveListener(EventID.Completed, listener);
        EventDispatcher.Instance.PostEvent(EventID.Completed, 9);
        Assert.Equal(new object[] { 7 }, heard);
    }
}
