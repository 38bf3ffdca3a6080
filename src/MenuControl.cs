/*
 * Drives the main menu and the level select screen. The Start coroutine reads saved stars for each
 * difficulty, unlocks the level buttons and totals the stars. It then works out the current level,
 * moving on to the next difficulty when allowed, and publishes it on StarControl's static fields.
 * One frame later it scrolls to LevelControl.ShowMode. The public methods are UI handlers that
 * switch panels, start the current level, buy ad removal, or open the leaderboard or store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MenuControl : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _effectCurrentLevel;
	[SerializeField]
	private TextMeshProUGUI _levelTitle;
	[SerializeField]
	private LevelScrollUI _levelScroll;
	[SerializeField]
	private StarLockUI _starLock;

    [SerializeField]
    private GameObject _menu;
    [SerializeField]
    private GameObject _level;
    [SerializeField]
    private GameObject _setting;
    [SerializeField]
    private GameObject _removeAds;
    [SerializeField]
    private GameObject _newLevel;
    [SerializeField]
    private GameObject _comingSoon;

	[SerializeField]
	private LevelButtonUI[] _easy;
	[SerializeField]
	private LevelButtonUI[] _normal;
	[SerializeField]
	private LevelButtonUI[] _hard;
	[SerializeField]
	private LevelButtonUI[] _veryHard;

	private StarControl _starControl;

	private EMode _currentMode;
	private int _currentLevel;
	private LevelButtonUI _currentLevelButton;

    IEnumerator Start ()
	{
		_starControl = ManualSingleton<StarControl>.Instance;
		int sum = 0;

		int[] easyStars = _starControl.GetStars (EMode.Easy);
		// Each mode's button array must be at least as long as the star array StarControl returns
		// for it. sum collects stars across all four modes for the unlock checks.
		for (int i = 0; i < easyStars.Length; i++) {
			_easy [i].Unlock (easyStars [i]);
			sum += easyStars [i];
		}

		int[] normalStars = _starControl.GetStars (EMode.Normal);
		for (int i = 0; i < normalStars.Length; i++) {
			_normal [i].Unlock (normalStars [i]);
			sum += normalStars [i];
		}

		int[] hardStars = _starControl.GetStars (EMode.Hard);
		for (int i = 0; i < hardStars.Length; i++) {
			_hard [i].Unlock (hardStars [i]);
			sum += hardStars [i];
		}

		int[] veryHardStars = _starControl.GetStars (EMode.VeryHard);
		for (int i = 0; i < veryHardStars.Length; i++) {
			_veryHard [i].Unlock (veryHardStars [i]);
			sum += veryHardStars [i];
		}

		_currentMode = _starControl.GetCurrentMode ();
		_currentLevel = _starControl.GetCurrentLevel ();
		// _currentLevel is an index within its mode. The title shows a number counted across all
		// modes: the sizes of earlier modes, plus the index, plus one.
		switch (_currentMode) {
		case EMode.Easy:
			if (_currentLevel < _starControl.EasyMaxLevel) {
				_currentLevelButton = _easy [_currentLevel];
				_levelTitle.text = (_currentLevel + 1).ToString ();
			} else {
				if (sum >= _starControl.NormalLockStars) {
					_currentMode = EMode.Normal;
					_currentLevel = 0;
					_currentLevelButton = _normal [_currentLevel];
					_levelTitle.text = (_starControl.EasyMaxLevel + 1).ToString ();
				} else {
					_currentLevel = _starControl.EasyMaxLevel - 1;
					_currentLevelButton = _easy [_currentLevel];
					_levelTitle.text = _starControl.EasyMaxLevel.ToString ();
				}
			}
			break;
		case EMode.Normal:
			if (_currentLevel < _starControl.NormalMaxLevel) {
				_currentLevelButton = _normal [_currentLevel];
				// For example, with EasyMaxLevel 20, normal index 2 shows as level 23.
				_levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel).ToString ();
			} else {
				if (sum >= _starControl.HardLockStars) {
					_currentMode = EMode.Hard;
					_currentLevel = 0;
					_currentLevelButton = _hard [_currentLevel];
					_levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + 1).ToString ();
				} else {
					_currentLevel = _starControl.NormalMaxLevel - 1;
					_currentLevelButton = _normal [_currentLevel];
					_levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel).ToString ();
				}
			}
			break;
		case EMode.Hard:
			if (_currentLevel < _starControl.HardMaxLevel) {
				_currentLevelButton = _hard [_currentLevel];
				_levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel + _starControl.NormalMaxLevel).ToString ();
			} else {
				if (sum >= _starControl.VeryHardLockStars) {
					_currentMode = EMode.VeryHard;
					_currentLevel = 0;
					_currentLevelButton = _veryHard [_currentLevel];
					_levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel + 1).ToString ();
				} else {
					_currentLevel = _starControl.HardMaxLevel - 1;
					_currentLevelButton = _hard [_currentLevel];
					_levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel).ToString ();
				}
			}
			break;
		case EMode.VeryHard:
			if (_currentLevel < _starControl.VeryHardMaxLevel) {
				_currentLevelButton = _veryHard [_currentLevel];
				_levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel).ToString ();
			} else {
				// VeryHard has no later mode, so an index past its end is held at its last level.
				_currentLevel = _starControl.VeryHardMaxLevel - 1;
				_currentLevelButton = _veryHard [_currentLevel];
				_levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel + _starControl.VeryHardMaxLevel).ToString ();
			}
			break;
		default:
			break;
		}

		// Stores the resolved mode and level, including any move to the next mode or hold at the
		// last level, in StarControl's static CurrentMode and CurrentLevel.
		StarControl.CurrentMode = _currentMode;
		StarControl.CurrentLevel = _currentLevel;
		_currentLevelButton.SetCurrentLevel ();
		_starLock.Init (sum);

		// Both objects show only in Normal at its last level or beyond; with NormalMaxLevel 20,
		// that means index 19 or more.
		_newLevel.SetActive (_currentMode == EMode.Normal && !(_currentLevel < _starControl.NormalMaxLevel - 1));
		_comingSoon.SetActive (_currentMode == EMode.Normal && !(_currentLevel < _starControl.NormalMaxLevel - 1));

		// Scrolling waits one frame, so every object's Start has run first. ShowMode is then reset
		// to Easy, so the next menu load does not scroll unless ShowMode is set again.
		yield return null;
		ScrollToMode (LevelControl.ShowMode);
		LevelControl.ShowMode = EMode.Easy;
	}

	/// <summary>
	/// Easy needs no scrolling. Any other mode opens the level panel without the default move and
	/// scrolls to that mode. A 0.75 second zero-to-zero tween, used only as a timer, then plays the
	/// highlight effect on the current button.
	/// </summary>
	private void ScrollToMode(EMode mode)
	{
		if (mode != EMode.Easy) {
			OpenLevel (false);
			_levelScroll.MoveTo (mode);
			LeanTween.value (0f, 0f, 0.75f).setOnComplete (() => {
				_effectCurrentLevel.transform.position = _currentLevelButton.transform.position;
				_effectCurrentLevel.Play ();
				_currentLevelButton.SetCurrentLevel ();
			});
		}
	}

    public void BuyRemoveAds()
    {
        ManualSingleton<IAPManager>.Instance.BuyRemoveAds();
    }

    public void DisableButtonAds()
    {
        _removeAds.SetActive(false);
    }

	public void OpenLeaderboard()
	{
		ManualSingleton<Leaderboard>.Instance.Open();
	}

    public void SettingPanel(bool active)
    {
        _menu.SetActive(!active);
        _setting.SetActive(active);
    }

    public void OpenLevel(bool moveToCurrent = true)
    {
        _menu.SetActive(false);
        _level.SetActive(true);

		// The list jumps to the top, scrolls to the current button, and the effect plays one
		// second later.
		if (moveToCurrent) {
			_levelScroll.MoveToTop ();
			_levelScroll.MoveTo (_currentLevelButton.transform.position);
			LeanTween.value (0f, 0f, 1f).setOnComplete (() => {
				_effectCurrentLevel.transform.position = _currentLevelButton.transform.position;
				_effectCurrentLevel.Play ();
				_currentLevelButton.SetCurrentLevel ();
			});
		}
    }

    public void OpenMenu()
    {
        _menu.SetActive(true);
        _level.SetActive(false);
    }

	public void Play()
	{
		_starControl.PlayCurrentLevel ();
	}

	public void Rate ()
	{
		Application.OpenURL ("market://details?id=" + Application.identifier);
	}
}
