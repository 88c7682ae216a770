/*
 * Gives a Health short immunity per key: after a hit whose source carries an OSProtectorKey, later
 * hits from sources with the same key string are ignored for that key's Time. OnEnable registers
 * the life-removed handler and the ignore callback and starts an empty key list. OnLifeRemoved
 * records the key and schedules its removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class OSProtector : MonoBehaviour
{
    [SerializeField] private Health _health;
    private List<string> _keys;


    private void OnEnable()
    {
        _health.OnLifeRemoved += OnLifeRemoved;
        _health.AddIsIgnoredCallback(IsIgnored);
        // Recreated on every enable, so earlier immunities are dropped.
        _keys = new List<string>();
    }

    private bool IsIgnored(GameObject go)
    {
        if (go.TryGetComponent(out OSProtectorKey key))
        {
            string k = key.Key;
            return _keys.Contains(k);
        }

        return false;
    }

    private void OnDisable()
    {
        if (_health)
        {
            _health.OnLifeRemoved -= OnLifeRemoved;
        }
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        if (!args.Source)
        {
            return;
        }

        if(args.Source.gameObject.TryGetComponent(out OSProtectorKey key))
        {
            if (_keys.Contains(key.Key))
            {
                Debug.LogWarning("Was ignored but still removed life ?");
                return;
            }
            _keys.Add(key.Key);
            // Removes the key after key.Time seconds, which ends the immunity.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, key.Time, () => _keys.Remove(key.Key));
        }

    }
}
