/*
 * Moves the camera rig and keeps a framing sprite and mask sized to its orthographic view.
 */
using UnityEngine;

public class CameraControl : ManualSingleton<CameraControl>
{
    [SerializeField]
    private Camera _cam;
    [SerializeField]
    private SpriteRenderer _sprite;
    [SerializeField]
    private Transform _mask;

    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public void SetView(float view)
    {
        // With view 5 the sprite becomes 4.5 by 4.5 and the mask sits at y -2.5.
        _cam.orthographicSize = view;
        _sprite.size = new Vector2(view - 0.5f, view - 0.5f);
        _mask.localPosition = new Vector3(0f, -view/2);
    }
}
