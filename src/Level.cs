using UnityEngine;

/// <summary>
/// The root of a level prefab. Builds the grid from the Nodes under it, shows where a dragged piece
/// would go, places and removes pieces, and posts Completed once every cell is covered.
/// </summary>
public class Level : ManualSingleton<Level>
{
    [SerializeField]
    protected Routes[] _routes;
    /// <summary>
    /// Seconds handed to LevelControl.StarCountdown.
    /// </summary>
    [SerializeField]
    private int _star1;
    [SerializeField]
    private int _star2;
    [SerializeField]
    private int _star3;

    private Node[,] _grid;
    private NodeControl _nodeControl;
    private int _minX;
    private int _minY;
    private Node[] _guide = new Node[0];

    /// <summary>
    /// A node's cell is its rounded world position; grid indexes count from the lowest x and y.
    /// </summary>
    protected virtual void Start()
    {
        var nodes = GetComponentsInChildren<Node>();
        _minX = int.MaxValue;
        _minY = int.MaxValue;
        int maxX = int.MinValue, maxY = int.MinValue;
        foreach (var node in nodes)
        {
            var position = node.transform.position;
            _minX = Mathf.Min(_minX, Mathf.RoundToInt(position.x));
            _minY = Mathf.Min(_minY, Mathf.RoundToInt(position.y));
            maxX = Mathf.Max(maxX, Mathf.RoundToInt(position.x));
            maxY = Mathf.Max(maxY, Mathf.RoundToInt(position.y));
        }

        var lengthX = maxX - _minX + 1;
        var lengthY = maxY - _minY + 1;
        _grid = new Node[lengthX, lengthY];
        foreach (var node in nodes)
        {
            var position = node.transform.position;
            _grid[Mathf.RoundToInt(position.x) - _minX, Mathf.RoundToInt(position.y) - _minY] = node;
            node.Sprite.color = ManualSingleton<ColorControl>.Instance.NodeEmpty;
        }
        _nodeControl = new NodeControl(_grid, lengthX, lengthY);

        var colors = ManualSingleton<ColorControl>.Instance.GetColors(_routes.Length);
        for (int i = 0; i < _routes.Length; i++)
        {
            _routes[i].NodeColor = colors[i];
            _routes[i].CacheNodes = new Node[0];
        }

        ManualSingleton<CameraControl>.Instance.SetPosition(new Vector3((_minX + maxX) / 2f, (_minY + maxY) / 2f, -10f));
        ManualSingleton<CameraControl>.Instance.SetView(Mathf.Max(lengthX, lengthY));
        StarCountdown();
    }

    protected virtual void StarCountdown()
    {
        ManualSingleton<LevelControl>.Instance.StarCountdown(_star1, _star2, _star3);
    }

    /// <summary>
    /// The guide while a piece is dragged, at the piece's rounded position.
    /// </summary>
    public virtual void Guide(Routes routes)
    {
        var position = routes.transform.position;
        Guide(routes, Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
    }

    /// <summary>
    /// Takes the previous guide back from the cells not used, then paints the cells that routes
    /// would cover from (x, y) in its colour, faded.
    /// </summary>
    protected void Guide(Routes routes, int x, int y)
    {
        foreach (var node in _guide)
        {
            if (!node.IsUsed)
            {
                node.Sprite.color = ManualSingleton<ColorControl>.Instance.NodeEmpty;
            }
        }

        _guide = GetNodes(routes, x, y);
        var color = routes.NodeColor;
        color.a = 0.5f;
        foreach (var node in _guide)
        {
            node.Sprite.color = color;
        }
    }

    /// <summary>
    /// The cells that routes covers from the world cell (x, y), or none when that is not a free
    /// cell of the grid.
    /// </summary>
    private Node[] GetNodes(Routes routes, int x, int y)
    {
        x -= _minX;
        y -= _minY;
        if (!_nodeControl.IsBound(x, y) || _grid[x, y] == null || _grid[x, y].IsUsed)
        {
            return new Node[0];
        }
        return _nodeControl.GetNodeArray(_nodeControl.GetEmptyNode(routes, x, y));
    }

    /// <summary>
    /// Covers the cells from the piece's rounded position, or sends the piece back when it is not
    /// on a free cell.
    /// </summary>
    public virtual void Place(Routes routes)
    {
        var position = routes.transform.position;
        var x = Mathf.RoundToInt(position.x);
        var y = Mathf.RoundToInt(position.y);
        var nodes = GetNodes(routes, x, y);
        if (nodes.Length == 0)
        {
            routes.Reset();
            return;
        }

        foreach (var node in nodes)
        {
            node.IsUsed = true;
            node.Sprite.color = routes.NodeColor;
        }
        routes.CacheNodes = nodes;
        routes.Place(x, y);
        ManualSingleton<AudioController>.Instance.PlayPlace();
        ManualSingleton<LevelControl>.Instance.PlayEffectPlace(new Vector3(x, y));

        foreach (var node in _grid)
        {
            if (node != null && !node.IsUsed)
            {
                return;
            }
        }
        this.PostEvent(EventID.Completed);
    }

    /// <summary>
    /// Frees the piece's cells when it is picked up again.
    /// </summary>
    public void Remove(Routes routes)
    {
        foreach (var node in routes.CacheNodes)
        {
            node.IsUsed = false;
            node.Sprite.color = ManualSingleton<ColorControl>.Instance.NodeEmpty;
        }
        routes.CacheNodes = new Node[0];
    }

    public void Restart()
    {
        foreach (var routes in _routes)
        {
            Remove(routes);
            routes.Reset();
        }
    }
}
