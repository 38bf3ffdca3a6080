/*
 * A board cell that exposes its sprite and an IsUsed flag, which can be set in code or in the
 * Inspector.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _sprite;
    public SpriteRenderer Sprite
    {
        get { return _sprite; }
    }

    [SerializeField]
    private bool _isUsed;

    public bool IsUsed
    {
        get { return _isUsed; }
        set { _isUsed = value; }
    }
}
