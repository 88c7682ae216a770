/*
 * Destroys its GameObject once a timer passes a set lifetime. The timer uses scaled or unscaled
 * frame time, and just before destruction it applies an optional activator and raises an event.
 */
using UnityEngine;

public class DestroyAfterXSeconds : MonoBehaviour
{
    /* PUBLIC CALLS */
    public float TimeToDestroy { get { return _timeToDestroy; } }

    /* UNITY CALLS */
    private void Awake()
    {
        _time = 0;
    }

    private void Update()
    {
        // The timer adds each frame's delta, so unscaled time keeps counting while the game is
        // paused or slowed.
        _time += _useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_time > _timeToDestroy)
        {
            _onLifeTimeDestroy?.Apply();
            OnLifeTimeDestroy?.Invoke();
            GameObjectFactory.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Overrides the serialized lifetime and time mode, and the timer keeps counting from where it
    /// is.
    /// </summary>
    public void Initialize(float time, bool useUnscaledTime = false) {
        _timeToDestroy = time;
        _useUnscaledTime = useUnscaledTime;
    }

    /* MEMBERS */
    [SerializeField] private float _timeToDestroy = 10f;
    [SerializeField] private bool _useUnscaledTime = false;
    [SerializeField] private GameObjectsActiver _onLifeTimeDestroy = null;

    private float _time;

    public System.Action OnLifeTimeDestroy;
}
