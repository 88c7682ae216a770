/*
 * A physics projectile whose launch depends on draw strength and a perfect-shot flag. Weak shots
 * that are not perfect arc under gravity, while the others fly straight. When it dies, it sticks
 * into ground walls or targets with Health.
 */
using UnityEngine;

public class Arrow : Projectile
{
    private bool _isPerfectShot;
    private float _strength;
    private Rigidbody _rigidBody;
    private Collider _collider;

    protected override void Awake()
    {
        base.Awake();
        _rigidBody = GetComponent<Rigidbody>();
        _collider = GetComponent<Collider>();
    }

    public void Initialize(float strength, bool perfectShot)
    {
        // The square root softens weak draws: strength 0.25 gives a root of 0.5, so a forward
        // velocity of 2.5 × _speed and an upward kick of 1.
        float strengthRoot = Mathf.Pow(strength, 0.5f);
        _rigidBody.AddForce(transform.forward * strengthRoot * _speed * 5f, ForceMode.VelocityChange);

        if (strength < 1f && !perfectShot)
        {
            _rigidBody.AddForce(transform.up * strengthRoot * 2f, ForceMode.VelocityChange);
        }
        else
        {
            _rigidBody.useGravity = false;
        }
        
        _isPerfectShot = perfectShot;
        _strength = strength;
        // A perfect shot pierces further, deals double damage and passes through colliders as a
        // trigger.
        if (_isPerfectShot)
        {
            _goThroughValue += 3f;
            _damage *= 2f;
            _collider.isTrigger = true;
        }
    }
    
    protected override void InternalKill()
    {
        // Sticking removes the collider, the rigidbody and this script, then parents the arrow to
        // what it hit while keeping its world pose.
        if (_lastCollider.tag == "GroundWall" || _lastCollider.GetComponent<Health>())
        {
            GameObjectFactory.Destroy(_collider);
            GameObjectFactory.Destroy(_rigidBody);
            GameObjectFactory.Destroy(this);
            transform.SetParent(_lastCollider.transform, true);
        }
        else
        {
            GameObjectFactory.Destroy(gameObject);
        }
    }

    protected override void OnRangeExceeded()
    {
        // Past its range the arrow drops with gravity and collides solidly.
        _rigidBody.useGravity = true;
        _collider.isTrigger = false;
    }

    protected override void Update()
    {
        base.Update();
        
        //  Look at velocily direction
        transform.LookAt(transform.position + _rigidBody.velocity);
    }
}
