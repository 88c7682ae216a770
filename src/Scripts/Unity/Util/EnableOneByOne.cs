/*
 * Activates the listed objects one at a time, each after _dt seconds of unscaled time, so a
 * Time.timeScale of 0 does not stop it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableOneByOne : MonoBehaviour
{
    [SerializeField] private List<GameObject> _objects;
    [SerializeField] private float _dt;

    private float _time;
    private int _index;

    private void Awake()
    {
        _time = 0;
        _index = 0;
    }

    private void Update()
    {
        _time += Time.unscaledDeltaTime;
        if (_time >= _dt)
        {
            // Resetting to 0 drops any overshoot, so the next step always waits a full _dt. At
            // most one object is enabled per frame.
            _time = 0;
            if (_index < _objects.Count)
            {
                Debug.Log($"Enable {_index} -> {_objects[_index].GetFullPath()}");
                _objects[_index].SetActive(true);
                _index++;
            }
        }
    }
}
