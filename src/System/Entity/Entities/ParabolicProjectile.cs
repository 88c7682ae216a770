/*
 * Moves a projectile along a time-based arc from its spawn point to a target, then explodes and
 * spawns a ground object. Initialize records the start and end points and times, and can place a
 * target marker that lasts exactly as long as the flight. Update derives progress t from elapsed
 * time, moves linearly on X and Z, and raises Y up to _maxY and back down. At t >= 1 it explodes,
 * plays a random death sound, spawns _toInitializeOnGroundPrefab, raises OnInitializeOnGround with
 * it and destroys itself.
 */
using System;
using System.Linq;
using UnityEngine;

public class ParabolicProjectile : MonoBehaviour
{
    /// <summary>
    /// Absolute world height of the arc's top, not an offset above the start.
    /// </summary>
    [SerializeField] private float _maxY = 2f;
    [SerializeField] private GameObject _targetIndicatorPrefab;
    [SerializeField] private AudioClip[] _deathSounds;
    [SerializeField] private Explosable _explosable;
    [SerializeField] private GameObject _toInitializeOnGroundPrefab;

    private Vector3 _initialPosition, _endPosition;
    private float _startTime, _endTime;
    private Transform _overrideParent;

    /// <summary>
    /// Raised once at landing, with the projectile and the object spawned there.
    /// </summary>
    public event Action<ParabolicProjectile, GameObject> OnInitializeOnGround;

    private Transform GetParent()
    {
        if(_overrideParent)
        {
            return _overrideParent;
        }

        return Globals.Instance.CurrentLevel.NoRoomParent;
    }

    public void Initialize(Vector3 target, float timeToHit, Transform overrideParent = null)
    {
        _initialPosition = transform.position;
        _endPosition = target;
        _startTime = Time.time;
        _endTime = _startTime + timeToHit;
        _overrideParent = overrideParent;

        if (_targetIndicatorPrefab)
        {
            // The marker uses the target's X and Z but the prefab's own Y.
            GameObject indicator = GameObjectFactory.Instantiate(_targetIndicatorPrefab, Vector3Utils.WithY(target, _targetIndicatorPrefab.transform.position.y), Quaternion.identity, GetParent());
            GameObjectFactory.Destroy(indicator, timeToHit);
        }
    }

    private void Update()
    {
        // Example: with timeToHit 2 and 1.5 seconds elapsed, t = 0.75, so Y is halfway from _maxY
        // down to the target height.
        float t = (Time.time - _startTime) / (_endTime - _startTime);

        float y = 0;
        if (t < 0.5f)
        {
            y = Mathf.Lerp(_initialPosition.y, _maxY, t * 2);
        }
        else
        {
            y = Mathf.Lerp(_maxY, _endPosition.y, (t - 0.5f) * 2);
        }

        transform.position = new Vector3(
            Mathf.Lerp(_initialPosition.x, _endPosition.x, t),
            y,
            Mathf.Lerp(_initialPosition.z, _endPosition.z, t)
        );

        // Mathf.Lerp clamps, so a frame that overshoots t = 1 still lands exactly on the target.
        if (t >= 1.0f)
        {
            if (_explosable)
            {
                _explosable.Explode();
            }

            if (_deathSounds.Any())
            {
                Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_deathSounds.TakeOneRandom(), transform.position);
            }
            GameObject spawnedGameObject = GameObjectFactory.Instantiate(_toInitializeOnGroundPrefab, transform.position, Quaternion.identity, GetParent());
            OnInitializeOnGround?.Invoke(this, spawnedGameObject);
            GameObjectFactory.Destroy(gameObject);
        }
    }
}
