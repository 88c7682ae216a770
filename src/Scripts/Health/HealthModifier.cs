using UnityEngine;

public class HealthModifier : MonoBehaviour
{
    protected Health _health = null;


    //to implement on child class
    protected virtual void Awake()
    {
        // Searches this object and its parents. Subclasses read _health in their own Awake, so
        // they must call base.Awake() first.
        _health = GetComponentInParent<Health>();
    }

    //to implement on child class
    protected virtual void Start()
    {

    }

    //to implement on child class
    protected virtual void OnDestroy()
    {
        
    }

}
