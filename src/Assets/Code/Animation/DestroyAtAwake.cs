/*
 * In Awake, destroys the assigned GameObject and the assigned component through GameObjectFactory;
 * a field left unassigned is skipped.
 */
using UnityEngine;

public class DestroyAtAwake : MonoBehaviour
{
    [SerializeField]
    private GameObject _targetGameObject;
    [SerializeField]
    private Component _targetComponent;

    private void Awake()
    {
        if (_targetGameObject)
        {
            GameObjectFactory.Destroy(_targetGameObject);
        }

        if(_targetComponent)
        { 
            GameObjectFactory.Destroy(_targetComponent);
        }
    }
}
