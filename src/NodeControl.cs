/*
 * Finds the grid cells a route piece can cover from a given cell. The grid is a 2D array of Node
 * indexed [x, y], where Up means y + 1 and entries may be missing. Four walkers step from a start
 * cell in one direction, collecting free nodes until the edge, a missing entry or a used node, and
 * return the last free coordinate reached. GetEmptyNode runs one or two walkers per arm for each
 * rule on a Routes object, chaining a second walker from where the first stopped for bent arms. It
 * returns one list per arm, which GetNodeArray flattens.
 */
using System.Collections.Generic;

public class NodeControl {
    /// <summary>
    /// The array is shared with the caller, so IsUsed changes made elsewhere show up on the next
    /// query.
    /// </summary>
    private Node[,] _grid;
    private int _lengthX;
    private int _lengthY;

    public NodeControl(Node[,] grid, int lengthX, int lengthY) {
        _grid = grid;
        _lengthX = lengthX;
        _lengthY = lengthY;
    }

    /// <summary>
    /// Cells run from 0 to length - 1 on each axis; with lengthX 5, x = 5 is out of bounds.
    /// </summary>
    public bool IsBound(int x, int y) {
        return x >= 0 && x < _lengthX && y >= 0 && y < _lengthY;
    }

    /// <summary>
    /// Walks upward from y + 1, adding each node that exists and is unused. It returns the last
    /// free y, or the start y if the first cell up is blocked. Example: from y 2 with lengthY 6 and
    /// the node at y 5 used, it adds y 3 and 4 and returns 4; reaching the edge with nothing used
    /// returns 5.
    /// </summary>
    private int GetNodeUp(int x, int y, ref List<Node> nodes) {
        y++;
        for (; y < _lengthY; y++) {
            // IsBound checks x here, while the loop keeps y in range. The start cell itself is
            // never added.
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed) {
                return y - 1;
            }

            nodes.Add(_grid[x, y]);
        }
        return y - 1;
    }

    /// <summary>
    /// Mirrors GetNodeUp going toward y 0. It returns the lowest free y, or the start y when the
    /// first cell down is blocked.
    /// </summary>
    private int GetNodeDown(int x, int y, ref List<Node> nodes) {
        y--;
        for (; y >= 0; y--) {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed) {
                return y + 1;
            }

            nodes.Add(_grid[x, y]);
        }

        return y + 1;
    }

    /// <summary>
    /// Mirrors GetNodeUp along x, walking toward _lengthX - 1.
    /// </summary>
    private int GetNodeRight(int x, int y, ref List<Node> nodes) {
        x++;
        for (; x < _lengthX; x++) {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed) {
                return x - 1;
            }
            nodes.Add(_grid[x, y]);
        }
        return x - 1;
    }

    /// <summary>
    /// This walker leaves the loop with break rather than return, but x + 1 after the loop gives
    /// the same result as the others: blocked at x 2 it returns 3, and running off the left edge it
    /// returns 0.
    /// </summary>
    private int GetNodeLeft(int x, int y, ref List<Node> nodes) {
        x--;
        for (; x >= 0; x--) {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed) {
                break;
            }
            nodes.Add(_grid[x, y]);
        }
        return x + 1;
    }

    /// <summary>
    /// Joins the arm lists in order and keeps duplicates. For Up_Left_Right the upward stem is
    /// walked for both arms, so its nodes appear twice.
    /// </summary>
    public Node[] GetNodeArray(List<List<Node>> listNode) {
        var nodes = new List<Node>();
        for (var i = 0; i < listNode.Count; i++) {
            for (var j = 0; j < listNode[i].Count; j++) {
                nodes.Add(listNode[i][j]);
            }
        }
        return nodes.ToArray();
    }

    /// <summary>
    /// Expects (x, y) in bounds, because the start node is read without a check. Index 0 holds only
    /// the start node, and each rule appends one list per arm. Example: rule Horizontal at (2, 1)
    /// on an empty 5-wide row gives [(2,1)], [(3,1), (4,1)], [(1,1), (0,1)]. An empty Rules array
    /// returns only the start list.
    /// </summary>
    public List<List<Node>> GetEmptyNode(Routes routes, int x, int y) {
        var listNode = new List<List<Node>>();
        // nodes is pointed at each newly appended list, so the walkers' Add calls fill lists that
        // already sit inside listNode.
        var nodes = new List<Node>();

        listNode.Add(new List<Node>());
        listNode[0].Add(_grid[x, y]);

        for (int i = 0; i < routes.Rules.Length; i++)
        {
            var rule = routes.Rules[i];

            // A rule value with no case below adds no list.
            switch (rule)
            {
                case Rules.Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeUp(x, y, ref nodes);
                    break;
                case Rules.Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeDown(x, y, ref nodes);
                    break;
                case Rules.Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeRight(x, y, ref nodes);
                    break;
                case Rules.Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeLeft(x, y, ref nodes);
                    break;
                case Rules.Vertical:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeUp(x, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeDown(x, y, ref nodes);
                    break;
                case Rules.Horizontal:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeRight(x, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeLeft(x, y, ref nodes);
                    break;
                case Rules.Vertical_Right_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    // In a bent arm the second walker starts where the first stopped. From (3, 2)
                    // with the column free up to y 4, the arm holds (3,3), (3,4), then the free
                    // cells right of (3,4). If the first step is blocked, the turn happens on the
                    // start cell's row.
                    var indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);
                    break;
                case Rules.Vertical_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);
                    break;
                case Rules.Horizontal_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    var indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);
                    break;
                case Rules.Horizontal_Down_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);
                    break;
                case Rules.Up_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);
                    break;
                case Rules.Up_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);
                    break;
                case Rules.Down_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);
                    break;
                case Rules.Down_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);
                    break;
                case Rules.Left_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);
                    break;
                case Rules.Left_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);
                    break;
                case Rules.Right_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);
                    break;
                case Rules.Right_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);
                    break;
                // Both arms walk the same upward stem before turning, so the stem's nodes are
                // listed in each arm. The three fork rules below repeat this with their own shared
                // stem.
                case Rules.Up_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);
                    break;
                case Rules.Down_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, indexY, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexY = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, indexY, ref nodes);
                    break;
                case Rules.Right_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);
                    break;
                case Rules.Left_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(indexX, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    indexX = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(indexX, y, ref nodes);
                    break;
            }
        }

        return listNode;

    }
}
