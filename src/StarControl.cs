using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the player's stars and progress in PlayerPrefs, knows how many levels each tier holds and
/// how many stars open it, and starts a level.
/// </summary>
public class StarControl : ManualSingleton<StarControl>
{
    [SerializeField]
    private int _easyMaxLevel;
    public int EasyMaxLevel { get { return _easyMaxLevel; } }
    [SerializeField]
    private int _normalMaxLevel;
    public int NormalMaxLevel { get { return _normalMaxLevel; } }
    [SerializeField]
    private int _hardMaxLevel;
    public int HardMaxLevel { get { return _hardMaxLevel; } }
    [SerializeField]
    private int _veryHardMaxLevel;
    public int VeryHardMaxLevel { get { return _veryHardMaxLevel; } }
    [SerializeField]
    private int _normalLockStars;
    public int NormalLockStars { get { return _normalLockStars; } }
    [SerializeField]
    private int _hardLockStars;
    public int HardLockStars { get { return _hardLockStars; } }
    [SerializeField]
    private int _veryHardLockStars;
    public int VeryHardLockStars { get { return _veryHardLockStars; } }

    /// <summary>
    /// The level chosen to play, zero-based, handed from the menu scene to the game scene.
    /// </summary>
    public static EMode CurrentMode;
    public static int CurrentLevel;

    private const string STARS = "Stars";
    private const string MODE = "CurrentMode";
    private const string LEVEL = "CurrentLevel";

    /// <summary>
    /// The best stars of each cleared level of the tier, in level order, saved as "3,2,3".
    /// </summary>
    public int[] GetStars(EMode mode)
    {
        var stars = PlayerPrefs.GetString(STARS + mode);
        return stars.Length == 0 ? new int[0] : Array.ConvertAll(stars.Split(','), int.Parse);
    }

    /// <summary>
    /// level is one-based. Keeps the better count, and moves progress to the level after it unless
    /// progress is already further on.
    /// </summary>
    public void SetStar(EMode mode, int level, int star)
    {
        var stars = new List<int>(GetStars(mode));
        while (stars.Count < level)
        {
            stars.Add(0);
        }
        stars[level - 1] = Mathf.Max(stars[level - 1], star);
        PlayerPrefs.SetString(STARS + mode, string.Join(",", stars));

        if (mode > GetCurrentMode() || (mode == GetCurrentMode() && level > GetCurrentLevel()))
        {
            PlayerPrefs.SetInt(MODE, (int)mode);
            PlayerPrefs.SetInt(LEVEL, level);
        }
    }

    /// <summary>
    /// The tier of the next level to play.
    /// </summary>
    public EMode GetCurrentMode()
    {
        return (EMode)PlayerPrefs.GetInt(MODE);
    }

    /// <summary>
    /// The zero-based index of the next level to play; equals the tier's size once its last level
    /// is cleared.
    /// </summary>
    public int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt(LEVEL);
    }

    public void PlayLevel(EMode mode, int level)
    {
        CurrentMode = mode;
        CurrentLevel = level;
        PlayCurrentLevel();
    }

    public void PlayCurrentLevel()
    {
        SceneManager.LoadScene(1);
    }
}
