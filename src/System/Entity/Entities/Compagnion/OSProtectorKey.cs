/*
 * Data for OSProtector: a key that groups damage sources, and the seconds during which a hit
 * blocks repeats.
 */
using UnityEngine;

public class OSProtectorKey : MonoBehaviour
{ 

    [SerializeField] private string _key;
    [SerializeField] private float _time = 0.1f;

    public string Key => _key;
    public float Time => _time;
}
