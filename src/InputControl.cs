/*
 * Turns mouse or touch input into dragging route pieces. A press picks an active Routes under the
 * pointer, holding moves it and asks Level for guidance, and release hands it to Level.Place.
 * Dragging is allowed only between the Start and Completed events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputControl : MonoBehaviour
{
    private Camera _camera;
    private Routes _current;
	private bool _canDrag = false;

    void Awake()
    {
        _camera = Camera.main;
    }

    void OnEnable()
    {
		this.RegisterListener (EventID.Start, (param) => {
			_canDrag = true;
		});

		this.RegisterListener (EventID.Completed, (param) => {
			_canDrag = false;
		});
    }

    void Update()
    {
		if (!_canDrag)
			return;

        // Presses over UI elements are ignored, so buttons do not also pick up a piece.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 20f);
            if (hit.collider && hit.collider.GetComponent<Routes>() != null)
            {
                _current = hit.collider.GetComponent<Routes>();
                if(!_current.IsActive)
                {
                    _current = null;
                }
                else
                {
                    _current.IncreaseLayer();
                    // A piece with cached nodes is already on the board, so it is taken off
                    // through Level before it moves.
                    if(_current.CacheNodes.Length != 0)
                    {
                        ManualSingleton<Level>.Instance.Remove(_current);
                    }

                    ManualSingleton<AudioController>.Instance.PlayReplace();
                }
            }
        }

        if (Input.GetMouseButton(0) && _current != null)
        {
            Vector3 pos = _camera.ScreenToWorldPoint(Input.mousePosition);
			// The piece is drawn 0.75 units above the pointer. z is reset to 0 because
			// ScreenToWorldPoint returns the camera's depth.
			pos.y += 0.75f;
			pos.z = 0f;
            _current.transform.position = pos;

            ManualSingleton<Level>.Instance.Guide(_current);
        }

        if (Input.GetMouseButtonUp(0) && _current != null)
        {
            ManualSingleton<Level>.Instance.Place(_current);
            _current = null;
        }
    }
}
