/*
 * Drops a chest from _startY down to _endY with growing speed, then removes this component, plays
 * a landing sound and applies the ground effects. Awake looks for the chest in the parents when
 * none is set, tints the trail for a hero-restricted chest and lifts the chest to the start
 * height.
 */
using UnityEngine;

public class ChestFallDownAnimator : MonoBehaviour
{
    [SerializeField] private Chest _chest;

    [Header("Movement")]
    [SerializeField] private float _startY = 10;
    [SerializeField] private float _speed = 5f;
    [SerializeField] private float _acceleration = 1f;
    [SerializeField] private float _endY;

    [Header("Effects")]
    [SerializeField] private GameObjectsActiver _onTouchGround;
    [SerializeField] private TrailRenderer _trail;
    [SerializeField] private AudioClip _onTouchGroundSound;

    private void Awake()
    {
        if (!_chest)
            _chest = gameObject.GetComponentInParent<Chest>();
        if (!_chest)
        {
            Debug.LogError("No chest to animate");
            GameObjectFactory.Destroy(this, 0, true);
            return;
        }

        if (_chest.OnlyForHero != null)
        {
            _trail.sharedMaterial = _chest.OnlyForHero.GetColorInfo().LightenMaterial;
        }
        _chest.transform.position = _chest.transform.position.WithY(_startY);
    }

    private void OnTouchGround()
    {
        GameObjectFactory.Destroy(this, 0, false);
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_onTouchGroundSound, _chest.transform.position);
        _onTouchGround.Apply();
    }

    private void Update()
    {
        // Speed grows in proportion to itself: with speed 5, acceleration 1 and a 0.1 s frame, the
        // chest moves 0.5 down and speed becomes 5.5.
        float y = _chest.transform.position.y - Time.deltaTime * _speed;
        _speed += _speed * _acceleration * Time.deltaTime;
        if (y <= _endY)
        {
            y = _endY;
            OnTouchGround();
        }

        // The x and z values come from this component's transform, not the chest's.
        _chest.transform.position = transform.position.WithY(y);
    }
}
