/*
 * A draggable route piece. It remembers its start position, tweens to a board cell or back, raises
 * its sprites' sorting order while held, and dims when inactive.
 */
using UnityEngine;

public class Routes : MonoBehaviour
{
    [SerializeField]
    private Color _color;
    [SerializeField]
    private Rules[] _rules;
    public Rules[] Rules { get { return _rules; } }

    private SpriteRenderer[] _sprites;
    private Vector3 _startPos;
    public bool IsActive = true;

	private int _placeID;
	private int _resetID;

    public Node[] CacheNodes;

    public Color NodeColor
    {
        get { return _color; }
        set 
        { 
            _color = value;
            GetComponent<SpriteRenderer>().color = _color;
        }
    }

    void Start()
    {
        // The start position and the sprites of this object and its children are captured once
        // here; Reset returns the piece to this position.
        _startPos = transform.position;
        _sprites = GetComponentsInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Both tweens are cancelled first, so only one move runs at a time. When the move ends,
    /// DecreaseLayer returns the sprites to their resting sorting order.
    /// </summary>
    public void Place(int x, int y)
    {
		LeanTween.cancel (_placeID);
		LeanTween.cancel (_resetID);

		_placeID = LeanTween.move(gameObject, new Vector2(x, y), 0.1f).setOnComplete(DecreaseLayer).id;
    }

    public void Reset()
    {
		LeanTween.cancel (_resetID);
		LeanTween.cancel (_placeID);

		_resetID = LeanTween.move (gameObject, _startPos, 0.2f).setOnComplete (DecreaseLayer).id;
    }

    public void IncreaseLayer()
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            // With three sprites, dragging gives orders 3, 4, 5 and rest gives 0, 1, 2, so a held
            // piece draws over pieces at rest.
            _sprites[i].sortingOrder = i + _sprites.Length;
        }
    }

    public void DecreaseLayer()
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            _sprites[i].sortingOrder = i;
        }
    }

    public void SetActiveColor(bool active)
    {
        IsActive = active;
        // An inactive piece fades to half-transparent black over 0.1 seconds; making it active
        // again restores _color.
        LeanTween.color(gameObject, active ? _color : new Color(0f,0f,0f,0.5f), 0.1f);
    }
}
