/*
 * Base for explosion add-ons: Explosable binds itself through SetExplosable and calls these empty
 * virtual hooks, which subclasses override.
 */
using UnityEngine;

public abstract class ExplosableModifier : MonoBehaviour
{
    public Explosable Explosable { get; private set; }

    public virtual void SetExplosable(Explosable explosable)
    {
        this.Explosable = explosable;
    }

    public virtual void OnExplode(){}
    
    public virtual void BeforeDealingDamageTo(GameObject target){}

    public virtual void OnDamageDealtTo(GameObject target, float healthRemoved){}
}
