/*
 * Stretches a damage-per-second beam between two objects and draws lightning along it. Generate
 * stores the endpoints, regenerates every lightning and fits the transform once. Update refits it
 * each frame when asked and destroys the object once either endpoint is gone. Each damage tick
 * spawns a short-lived copy of the first lightning on the damaged entity.
 */
using UnityEngine;

public class DamagePerSecondLightning : MonoBehaviour
{
    [SerializeField] Lightning[] _lightnings;
    [SerializeField] DamagePerSecondCollider _damagePerSecond;
    [SerializeField] GameObject _source;
    [SerializeField] GameObject _destination;
    [SerializeField] GameObject _audioSource;
    [SerializeField] GameObject _audioDestination;
    [SerializeField] bool _updateColliderEveryFrame;

    void Awake()
    {
        // Endpoints set in the inspector generate at once; otherwise the first Update destroys the
        // object unless Generate was called before it.
        if (_source && _destination)
        {
            Generate(_source, _destination);
        }
        
        _damagePerSecond.OnDamageDealt += OnDamageDealt;
    }

    void OnDestroy()
    {
        _damagePerSecond.OnDamageDealt -= OnDamageDealt;
    }

    public void Generate(GameObject source, GameObject destination)
    {
        _source = source;
        _destination = destination;
        foreach (var lightning in _lightnings)
        {
            lightning.Generate(_source, _destination);
        }
        UpdateCollider();
    }

    private void OnDamageDealt(DamagePerSecondCollider damagePerSecondCollider, Health health)
    {
        // Copies the first lightning as a child of the damaged entity.
        var completeBolt = GameObjectFactory.Instantiate(_lightnings[0].gameObject, health.transform);
        
        GameObject target = health.gameObject;
        if (health.TryGetComponent(out IHaveModel haveModel))
        {
            // Targets the child holding the mesh when the entity exposes one, otherwise the entity
            // itself.
            target = haveModel.GetChildGameObjectThatContainsMesh();
        }
        // Uses the same object for both ends, so the bolt sits on the target.
        completeBolt.GetComponent<Lightning>().Generate(target, target);
        
        // Each bolt lasts one tick, about until the next damage.
        GameObjectFactory.Destroy(completeBolt, _damagePerSecond.TickTime);
    }
    
    void Update()
    {
        if (!_source || !_destination){
            GameObjectFactory.Destroy(gameObject);
        }
        if(_updateColliderEveryFrame){
            UpdateCollider();
        }
    }

    void UpdateCollider()
    {
        transform.position = _source.transform.position;
        transform.LookAtWithSameY(_destination.transform.position);
        float distance = _destination.transform.GetDistanceWithSameY(_source.transform);
        // Local scale is reset to 1 so that lossyScale reads the parent's accumulated scale;
        // dividing by its Z makes the world length equal the distance. For example, a parent Z
        // scale of 2 and a distance of 10 give a local Z of 5.
        transform.localScale = new Vector3(1f,1f,1f);
        Vector3 scaleBeforeReset = transform.lossyScale;
        transform.localScale = new Vector3(1f,1f,distance / scaleBeforeReset.z);
        
        
        if (_audioSource)
        {
            _audioSource.transform.position = _source.transform.position;
        }

        if (_audioDestination)
        {
            _audioDestination.transform.position = _destination.transform.position;
        }
       
    }
}
