/*
 * A fire column that first drifts toward its hero while a warning indicator fades in, then turns
 * on its damage object and destroys itself after a fixed time. One timer runs each phase and is
 * reset at the switch.
 */
using UnityEngine;

public class FireColumnCurseObject : MonoBehaviour
{
    [SerializeField] GameObject _indicator;
    [SerializeField] float _waitTime = 3f;
    [SerializeField] float _stayActiveTime = 5f;
    [SerializeField] GameObject _dpsObject;
    [SerializeField] float _minMoveSpeed = 0.5f;
    [SerializeField] float _maxMoveSpeed = 1.5f;

    private bool _isActive;
    private Hero _target;
    private float _time;

    void Awake()
    {
        _time = 0f;
    }

    public void SetTarget(Hero hero)
    {
        _target = hero;
        transform.position = _target.transform.position;
    }

    void Update()
    {
        _time += Time.deltaTime;
        if (_isActive)
        {
            if (_time >= _stayActiveTime)
            {
                GameObjectFactory.Destroy(gameObject);
                return;
            }
        }
        else
        {
            // t rises from 0 to 1 over the wait, so speed ramps from min to max and alpha from 0
            // to 0.75. With a 3 s wait, at 1.5 s the speed is 1 and the alpha 0.375.
            float t = _time / _waitTime;
            if (_target)
            {
                float speed= Mathf.Lerp(_minMoveSpeed, _maxMoveSpeed, t);
                transform.position += transform.GetVectorToOtherWithSameY(_target.transform) * Time.deltaTime * speed;
            }
            _indicator.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 0.75f, t);
            
            if (_time >= _waitTime)
            {
                // Once active, the column stops moving and is destroyed _stayActiveTime seconds
                // later.
                _isActive = true;
                _time = 0f;
                _dpsObject.SetActive(true);
            }
        }
    }
}
