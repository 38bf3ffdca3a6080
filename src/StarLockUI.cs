/*
 * Updates the lock overlays of the Normal, Hard and VeryHard sections from the player's total
 * stars, using thresholds read from StarControl.
 */
using TMPro;
using UnityEngine;

public class StarLockUI : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI _normalStars;
    [SerializeField] private GameObject _normalLock;
    [SerializeField] private TextMeshProUGUI _hardStars;
    [SerializeField] private GameObject _hardLock;
    [SerializeField] private TextMeshProUGUI _veryHardStars;
    [SerializeField] private GameObject _veryHardLock;

    private StarControl _starControl;

    public void Init(int totalStars) {
        _starControl = ManualSingleton<StarControl>.Instance;

        // At or above a threshold the lock object is hidden. Below it, the text shows progress;
        // for example, 12 stars against 30 gives "12/30". Init only hides locks and never shows
        // them again.
        if (totalStars >= _starControl.NormalLockStars) {
            _normalLock.SetActive(false);
        } else {
            _normalStars.text = totalStars + "/" + _starControl.NormalLockStars;
        }

        if (totalStars >= _starControl.HardLockStars) {
            _hardLock.SetActive(false);
        } else {
            _hardStars.text = totalStars + "/" + _starControl.HardLockStars;
        }

        if (totalStars >= _starControl.VeryHardLockStars) {
            _veryHardLock.SetActive(false);
        } else {
            _veryHardStars.text = totalStars + "/" + _starControl.VeryHardLockStars;
        }
    }
}
