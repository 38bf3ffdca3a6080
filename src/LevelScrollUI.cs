/*
 * Scrolls the level list to the heading of a difficulty mode. MoveTo(mode) refreshes the canvas
 * layout and snaps the list to its top. It then tweens the content so the chosen heading lands at
 * a fixed offset; Easy simply stays at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScrollUI : MonoBehaviour {
    [SerializeField] private ScrollRect _scroll;
    [SerializeField] private RectTransform _content;
    [SerializeField] private RectTransform _easyTitle;
    [SerializeField] private RectTransform _normalTitle;
    [SerializeField] private RectTransform _hardTitle;
    [SerializeField] private RectTransform _veryHardTile;


    public void MoveTo(EMode mode) {
        // Forces a layout pass so the heading positions read below are current.
        Canvas.ForceUpdateCanvases();

        switch (mode) {
            case EMode.Easy:
                MoveToTop();
                break;
            case EMode.Normal:
                MoveToTop();
                MoveTo(_normalTitle.position);
                break;
            case EMode.Hard:
                MoveToTop();
                MoveTo(_hardTitle.position);
                break;
            case EMode.VeryHard:
                MoveToTop();
                MoveTo(_veryHardTile.position);
                break;
        }
    }

    public void MoveToTop() {
        _scroll.normalizedPosition = Vector2.up;
    }

    public void MoveTo(Vector3 position) {
        // Both points are taken into the scroll view's local space, and the tween moves the
        // content to their difference. For example, content at y 0 and a heading at y -1200 give
        // delta.y 1200, then 846 after the 354 offset. x is zeroed, so only vertical scrolling
        // happens.
        var delta = (Vector2)_scroll.transform.InverseTransformPoint(_content.position) - (Vector2)_scroll.transform.InverseTransformPoint(position);
        delta.y -= 354;
        delta.x = 0;

        LeanTween.move(_content, delta, .5f);
    }
}
