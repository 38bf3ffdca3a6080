/*
 * Gives out random, distinct colours from a palette set in the Inspector, plus one fixed colour
 * for empty nodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorControl : ManualSingleton<ColorControl>
{
    [SerializeField]
    private Color _nodeEmpty;
    public Color NodeEmpty { get { return _nodeEmpty; } }
    [SerializeField]
    private Color[] _colorArray;

    /// <summary>
    /// Picks random indices and removes each one once used, so no colour repeats. Length must not
    /// exceed the palette size, or a draw from the emptied index list throws.
    /// </summary>
    public Color[] GetColors(int length)
    {
        List<Color> colors = new List<Color>();
        List<int> index = new List<int>();
        for (int i = 0; i < _colorArray.Length; i++)
        {
            index.Add(i);
        }
        for (int i = 0; i < length; i++)
        {
            int temp = Random.Range(0, index.Count);
            colors.Add(_colorArray[index[temp]]);
            index.RemoveAt(temp);
        }
        return colors.ToArray();
    }
}
