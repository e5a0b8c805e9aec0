/*
 * A scene singleton that owns one hidden copy of the ArrowGizborn prefab, created as its child in
 * Init. Each SetArrowPosition call shows that copy, moves it and restarts its animation.
 */
using UnityEngine;
using Belmera.Utils.Singleton;

public class ArrowPositionShotToGizborn : SceneSingleton<ArrowPositionShotToGizborn>
{
    [SerializeField] private ArrowGizborn arrow;

    private ArrowGizborn _arrow;

    protected override void Init()
    {
        _arrow = Instantiate(arrow, transform);
        _arrow.gameObject.SetActive(false);
    }

    public void SetArrowPosition(Vector3 positionWorld)
    {
        // The copy is re-activated first because ArrowGizborn deactivates itself at the end of
        // each animation.
        _arrow.gameObject.SetActive(true);
        this._arrow.transform.position = positionWorld;

        this._arrow.StartAnimation();
    }
}
