/*
 * A rating prompt. Rate opens the app's store page and marks the level-20 prompt as done, and the
 * panel hides itself when the app next regains focus after Rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUI : MonoBehaviour {
    private bool _rating;

    void OnApplicationFocus(bool hasFocus) {
        if (hasFocus && _rating) {
            _rating = false;
            gameObject.SetActive(false);
        }
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Rate() {
        _rating = true;
        PlayerPrefs.SetInt("RatedLv20", 1);
        
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
