/*
 * Destroys its GameObject on the first frame its height reaches or drops below a settable limit.
 */
using UnityEngine;

public class DestroyIfUnderY : MonoBehaviour
{
    /* UNITY CALLS */
    private void Update()
    {
        if (transform.position.y <= _yLimit)
        {
            Destroy(gameObject);
        }
    }
    
    public void SetLimit(float limit)
    {
        _yLimit = limit;
    }

    /* MEMBERS */
    [SerializeField] private float _yLimit = -0.5f;
}
