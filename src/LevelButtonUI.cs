/*
 * Drives one button in the level list. Its place among its siblings sets its number, callers
 * unlock it with a star count or mark it as the current level, and a press sends its mode and
 * index to StarControl.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButtonUI : MonoBehaviour {
    [SerializeField] private EMode _mode;
    [SerializeField] private GameObject _child;
    [SerializeField] private GameObject _go;
    [SerializeField] private TextMeshProUGUI _level;
    [SerializeField] private Image[] _stars;


    private void OnValidate() {
        if (_level == null) {
            _level = GetComponentInChildren<TextMeshProUGUI>();
        }

        // This runs in the editor whenever the component is validated. For example, the third
        // child (sibling index 2) is renamed "3", and the label copies that name.
        gameObject.name = (transform.GetSiblingIndex() + 1).ToString();
        _level.text = gameObject.name;
    }

    /// <summary>
    /// The star count must not exceed the length of _stars. It fills that many images from the
    /// first one.
    /// </summary>
    public void Unlock(int star) {
        _child.SetActive(true);
        for (int i = 0; i < star; i++) {
            _stars[i].fillAmount = 1;
        }
    }

    public void SetCurrentLevel() {
        _child.SetActive(true);
        _go.SetActive(true);
    }

    public void SelectLevel() {
        // The index passed here is zero-based, one less than the number the button shows.
        ManualSingleton<StarControl>.Instance.PlayLevel(_mode, transform.GetSiblingIndex());
    }
}
