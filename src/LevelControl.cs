/*
 * Runs one level from loading to result. Start reads the mode and zero-based level left in
 * StarControl, clamps the level, listens for the Completed event and starts InitLevel, which
 * spawns the level prefab from Resources and posts Start. A star timer started through
 * StarCountdown lowers _totalStar while the player works, and Complete stops that timer and stores
 * the count. Replay, NextLevel and QuitLevel tear the level down and wait one second through an
 * empty LeanTween tween, then either rerun InitLevel or reload scene 0, with _isLoading blocking
 * repeat presses in between.
 */
using Assets.SimpleAndroidNotifications;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelControl : ManualSingleton<LevelControl> {
    [SerializeField] private ParticleSystem _effectPlace;
    [SerializeField] private StarCompleteUI _starComplete;
    [SerializeField] private RateUI _rate;
    [SerializeField] private GameObject _replay;
    [SerializeField] private GameObject _thanks;
    [SerializeField] private GameObject _border;
    [SerializeField] private Animator _gameplay;
    [SerializeField] private Animator _complete;
    [SerializeField] private Animation _flash;
    [SerializeField] private Image[] _starGameplay;
    [SerializeField] private TMPro.TextMeshProUGUI[] _titleLevels;

    /// <summary>
    /// The hash is computed once and shared by both animators' "Show" bool.
    /// </summary>
    private static int _showHash = Animator.StringToHash("Show");
    /// <summary>
    /// This is static, so it keeps its value across the scene reload in QuitLevel. NextLevel sets
    /// it to the mode it moves on to.
    /// </summary>
    public static EMode ShowMode = EMode.Easy;
    private GameObject _level;
    private Coroutine _countdown;
    private EMode _currentMode;
    private int _currentLevel = 1;
    private int _totalLevel;
    /// <summary>
    /// Holds the stars the current run would earn. It starts at 3, and the countdown drops it to 2
    /// and then 1, never lower.
    /// </summary>
    private int _totalStar = 3;
    private bool _isLoading;
    private const string LEVEL = "LEVEL ";

    /// <summary>
    /// This value is passed to the interstitial call and falls as the overall level number grows:
    /// _totalLevel 8 gives 4, 15 gives 3, and 21 or more gives 2.
    /// </summary>
    private int GetNextCount {
        get {
            if (_totalLevel < 11) {
                return 4;
            } else if (_totalLevel < 21) {
                return 3;
            } else {
                return 2;
            }
        }
    }

    private void Start() {
        _currentMode = StarControl.CurrentMode;
        // StarControl.CurrentLevel is zero-based (QuitLevel stores _currentLevel - 1), so 1 is
        // added here. Max keeps the result at least 1.
        _currentLevel = Mathf.Max(1, StarControl.CurrentLevel + 1);
        // Only the later modes are clamped to their max level; an Easy level is used as it is.
        if (_currentMode == EMode.Normal) {
            _currentLevel = Mathf.Min(_currentLevel, ManualSingleton<StarControl>.Instance.NormalMaxLevel);
        }

        if (_currentMode == EMode.Hard) {
            _currentLevel = Mathf.Min(_currentLevel, ManualSingleton<StarControl>.Instance.HardMaxLevel);
        }

        if (_currentMode == EMode.VeryHard) {
            _currentLevel = Mathf.Min(_currentLevel, ManualSingleton<StarControl>.Instance.VeryHardMaxLevel);
        }
        // Completion arrives as an event rather than a direct call, and the event payload is
        // ignored.
        this.RegisterListener(EventID.Completed, _ => { Complete(); });
        StartCoroutine(InitLevel());
    }

    private IEnumerator InitLevel() {
        // All three gameplay stars start full on every load, replays included.
        _starGameplay[0].fillAmount = 1;
        _starGameplay[1].fillAmount = 1;
        _starGameplay[2].fillAmount = 1;
        // Turns the per-mode level into one running number across modes. For example, Hard level 3
        // with 30 Easy and 30 Normal levels gives 63, shown as "LEVEL 63".
        switch (_currentMode) {
            case EMode.Easy:
                _totalLevel = _currentLevel;
                break;
            case EMode.Normal:
                _totalLevel = _currentLevel + ManualSingleton<StarControl>.Instance.EasyMaxLevel;
                break;
            case EMode.Hard:
                _totalLevel = _currentLevel + ManualSingleton<StarControl>.Instance.EasyMaxLevel + ManualSingleton<StarControl>.Instance.NormalMaxLevel;
                break;
            case EMode.VeryHard:
                _totalLevel = _currentLevel + ManualSingleton<StarControl>.Instance.EasyMaxLevel + ManualSingleton<StarControl>.Instance.NormalMaxLevel + ManualSingleton<StarControl>.Instance.HardMaxLevel;
                break;
        }

        for (int i = 0; i < _titleLevels.Length; i++) {
            _titleLevels[i].text = LEVEL + _totalLevel;
        }

        // Waits one frame before loading the prefab and showing the gameplay UI.
        yield return null;
        // The prefab path is the mode name, a slash and the level number, e.g. "Hard/3". The
        // instance is parented here and kept in _level so Quit, Replay and Next can destroy it.
        _level = Instantiate(Resources.Load<GameObject>(_currentMode + "/" + _currentLevel), transform);
        _gameplay.SetBool(_showHash, true);
        this.PostEvent(EventID.Start);

    }

    public void PlayEffectPlace(Vector3 position) {
        _effectPlace.transform.position = position;
        _effectPlace.Play();
    }

    private void Complete() {

        // Stopping the timer first freezes _totalStar at the count earned when the level ended.
        if (_countdown != null) {
            StopCoroutine(_countdown);
        }

        ManualSingleton<StarControl>.Instance.SetStar(_currentMode, _currentLevel, _totalStar);
        ManualSingleton<AudioController>.Instance.PlayComplete();
        _flash.Play();
        _border.SetActive(true);
        _gameplay.SetBool(_showHash, false);
        _starComplete.ResetStars();
        // The replay button is offered only when fewer than three stars were earned.
        _replay.SetActive(_totalStar < 3);

        // An empty one-second tween acts as a timer: the result panel shows at 1 s and the earned
        // stars at 1.75 s.
        LeanTween.value(0, 0, 1).setOnComplete(() => {
            _complete.SetBool(_showHash, true);
        });

        LeanTween.value(0, 0, 1.75f).setOnComplete(() => {
            _starComplete.ShowStars(_totalStar);
        });

        Debug.Log(_currentMode + " " + _currentLevel);
        ManualSingleton<Analytics>.Instance.CompleteLevel(_currentMode, _currentLevel);
    }

    public void QuitLevel() {
        // Writes back the zero-based level, so the next Start, which adds 1, resumes this same
        // level.
        StarControl.CurrentMode = _currentMode;
        StarControl.CurrentLevel = _currentLevel - 1;

        if (_level != null) {
            Destroy(_level);
        }
        _gameplay.SetBool(_showHash, false);
        // Scene 0 loads after a one-second delay, while the gameplay animator hides.
        LeanTween.value(0, 0, 1).setOnComplete(() => {
            SceneManager.LoadScene(0);
        });
    }

    public void Replay() {
        // _isLoading blocks repeat presses until the delayed InitLevel call and is cleared just
        // before that call.
        if (_isLoading) {
            return;
        }
        _isLoading = true;

        if (_level != null) {
            Destroy(_level);
        }

        _complete.SetBool(_showHash, false);
        _border.SetActive(false);

        LeanTween.value(0, 0, 1).setOnComplete(() => {
            _isLoading = false;
            StartCoroutine(InitLevel());
        });

        // The interstitial request is made at once, not after the one-second delay.
        ManualSingleton<Admob>.Instance.ShowInterstitial(null, GetNextCount);
    }

    public void NextLevel() {
        if (_isLoading) {
            return;
        }
        _isLoading = true;

        if (_currentMode == EMode.Easy) {
            // The rating panel appears at most once at Easy level 10 and once at level 20. The
            // PlayerPrefs flags stop it repeating, and RateUI.Rate also sets RatedLv20.
            if (_currentLevel == 10 && PlayerPrefs.GetInt("RatedLv10") < 1) {
                PlayerPrefs.SetInt("RatedLv10", 1);
                _rate.Show();
            }

            if (_currentLevel == 20 && PlayerPrefs.GetInt("RatedLv20") < 1) {
                PlayerPrefs.SetInt("RatedLv20", 1);
                _rate.Show();
            }
        }

        if (_level != null) {
            Destroy(_level);
        }

        _complete.SetBool(_showHash, false);
        _border.SetActive(false);

        // Below the mode's max level the level advances in place. At the max of Easy, Normal or
        // Hard, ShowMode is set to the next mode and QuitLevel reloads scene 0 with _isLoading
        // still set; for example, Easy level 30 of 30 quits with ShowMode Normal.
        if (_currentMode == EMode.Easy && _currentLevel < ManualSingleton<StarControl>.Instance.EasyMaxLevel) {
            _currentLevel++;
        } else if (_currentMode == EMode.Easy && _currentLevel >= ManualSingleton<StarControl>.Instance.EasyMaxLevel) {
            LevelControl.ShowMode = EMode.Normal;
            QuitLevel();
            return;
        } else if (_currentMode == EMode.Normal && _currentLevel < ManualSingleton<StarControl>.Instance.NormalMaxLevel) {
            _currentLevel++;
        } else if (_currentMode == EMode.Normal && _currentLevel >= ManualSingleton<StarControl>.Instance.NormalMaxLevel) {
            LevelControl.ShowMode = EMode.Hard;
            QuitLevel();
            return;
        } else if (_currentMode == EMode.Hard && _currentLevel < ManualSingleton<StarControl>.Instance.HardMaxLevel) {
            _currentLevel++;
        } else if (_currentMode == EMode.Hard && _currentLevel >= ManualSingleton<StarControl>.Instance.HardMaxLevel) {
            LevelControl.ShowMode = EMode.VeryHard;
            QuitLevel();
            return;
        } else if (_currentMode == EMode.VeryHard && _currentLevel < ManualSingleton<StarControl>.Instance.VeryHardMaxLevel) {
            _currentLevel++;
        } else if (_currentMode == EMode.VeryHard) {
            LevelControl.ShowMode = EMode.VeryHard;
            _thanks.SetActive(true);
            return;
        }

        LeanTween.value(0, 0, 1).setOnComplete(() => {
            _isLoading = false;
            StartCoroutine(InitLevel());
        });

        ManualSingleton<Admob>.Instance.ShowInterstitial(null, GetNextCount);
    }

    public void Restart() {
        // Needs a loaded level and forwards the call to its Level component.
        _level.GetComponent<Level>().Restart();
    }

    public void StarCountdown(int star1, int star2, int star3) {
        _totalStar = 3;
        // Resets to three stars and keeps the coroutine handle so Complete can stop it. star1 and
        // star2 are durations in seconds.
        _countdown = StartCoroutine(StarCountdownRoutine(star1, star2, star3));
    }

    private IEnumerator StarCountdownRoutine(int star1, int star2, int star3) {
        // Drains the first gameplay star over star1 seconds; with star1 = 30, its fill is 0.5
        // after 15 s. When it empties, _totalStar drops to 2 and the second star drains over star2
        // seconds, after which _totalStar stays 1.
        var elapsedTime = (float)star1;
        while (elapsedTime > 0) {
            elapsedTime -= Time.deltaTime;
            _starGameplay[0].fillAmount = elapsedTime / star1;
            yield return null;
        }

        _totalStar = 2;
        // The fill is set to 0 directly because elapsedTime can end slightly below zero on the
        // last frame.
        _starGameplay[0].fillAmount = 0;

        elapsedTime = star2;
        while (elapsedTime > 0) {
            elapsedTime -= Time.deltaTime;
            _starGameplay[1].fillAmount = elapsedTime / star2;
            yield return null;
        }

        _totalStar = 1;
    }
}
