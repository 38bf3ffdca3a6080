/*
 * Shows the earned stars on the result screen. ResetStars empties all three images. ShowStars then
 * fills the first star at once and the second and third after 0.4 s and 0.8 s when earned, each
 * with its particle effect and sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarCompleteUI : MonoBehaviour {
    [SerializeField] private Image[] _starComplete;
    [SerializeField] private ParticleSystem[] _starEffect;

    public void ResetStars() {
        _starComplete[0].fillAmount = 0;
        _starComplete[1].fillAmount = 0;
        _starComplete[2].fillAmount = 0;
    }

    /// <summary>
    /// The first star always shows, even when totalStar is 0. A totalStar of 2 shows stars 0 and 1
    /// only.
    /// </summary>
    public void ShowStars(int totalStar) {
        _starComplete[0].fillAmount = 1;
        _starEffect[0].Play();
        ManualSingleton<AudioController>.Instance.PlayStars(0);

        if(totalStar > 1) {
            LeanTween.value(0, 0, .4f).setOnComplete(() => {
                _starComplete[1].fillAmount = 1;
                _starEffect[1].Play();
                ManualSingleton<AudioController>.Instance.PlayStars(1);
            });
        }

        if(totalStar > 2) {
            LeanTween.value(0, 0, .8f).setOnComplete(() => {
                _starComplete[2].fillAmount = 1;
                _starEffect[2].Play();
                ManualSingleton<AudioController>.Instance.PlayStars(2);
            });
        }
    }
}
