/*
 * A tutorial level that accepts only one scripted placement per step. Start dims the second and
 * third routes and points to the first target cell. Each Place call compares the rounded route
 * position with the target for _currentStep. On a match it advances the step, locks the placed
 * route, lights the next one, swaps the hint object, passes the placement to Level.Place and
 * reports the step to Analytics; any other drop is sent back with Reset.
 */
using UnityEngine;

public class LevelTutorial : Level {
    [SerializeField] private GameObject _step1;
    [SerializeField] private GameObject _step2;
    [SerializeField] private GameObject _step3;
    /// <summary>
    /// Target cells are truncated to int when compared. An inspector value of 1.7 is compared as 1,
    /// while a route at x 1.7 rounds to 2.
    /// </summary>
    [SerializeField] private Vector2 _posRoute1 = new Vector2(-2, 3);
    [SerializeField] private Vector2 _posRoute2 = new Vector2(2, -1);
    [SerializeField] private Vector2 _posRoute3 = new Vector2(1, -1);

    private int _currentStep;

    protected override void Start() {
        base.Start();
        _routes[1].SetActiveColor(false);
        _routes[2].SetActiveColor(false);

        _step1.SetActive(true);
        Guide(_routes[0], (int)_posRoute1.x, (int)_posRoute1.y);
    }

    public override void Place(Routes routes) {
        var position = routes.transform.position;
        // The world position is rounded to the nearest cell, so a route at (-1.6, 2.8) counts as
        // (-2, 3), the first target.
        var routesPosX = Mathf.RoundToInt(position.x);
        var routesPosY = Mathf.RoundToInt(position.y);

        // check step 1 complete
        if (_currentStep == 0 && routesPosX == (int)_posRoute1.x && routesPosY == (int)_posRoute1.y) {
            _currentStep++;
            _routes[0].IsActive = false;
            _routes[1].SetActiveColor(true);

            _step1.SetActive(false);
            _step2.SetActive(true);
            Guide(_routes[1], (int)_posRoute2.x, (int)_posRoute2.y);
            base.Place(routes);
            ManualSingleton<Analytics>.Instance.CompleteTutorial(1);
        }
        // check step 2 complete
        else if (_currentStep == 1 && routesPosX == (int)_posRoute2.x && routesPosY == (int)_posRoute2.y) {
            _currentStep++;
            _routes[1].IsActive = false;
            _routes[2].SetActiveColor(true);

            _step2.SetActive(false);
            _step3.SetActive(true);
            Guide(_routes[2], (int)_posRoute3.x, (int)_posRoute3.y);
            base.Place(routes);
            ManualSingleton<Analytics>.Instance.CompleteTutorial(2);
        }
        // check step 3 complete
        else if (_currentStep == 2 && routesPosX == (int)_posRoute3.x && routesPosY == (int)_posRoute3.y) {
            _currentStep++;
            _routes[2].IsActive = false;

            _step3.SetActive(false);
            base.Place(routes);
            ManualSingleton<Analytics>.Instance.CompleteTutorial(3);
        }
        // reset routes
        else {
            routes.Reset();
        }
    }

    /// <summary>
    /// Empty, so the tutorial runs no star timer through this hook.
    /// </summary>
    protected override void StarCountdown() {
        // nothing
    }

    /// <summary>
    /// Empty, so hints come only from the explicit Guide(route, x, y) calls above.
    /// </summary>
    public override void Guide(Routes routes) {
        // Do nothing
    }
}
