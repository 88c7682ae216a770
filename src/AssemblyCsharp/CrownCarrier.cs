/*
 * Carries a crown on an entity and hands a separate level Crown back into the world when it is
 * lost. Start subscribes to the sibling Health events and tints the carried crown's trail and mesh
 * from the entity's color data. Take shows the carried crown and stores the Crown. Drop hides the
 * carried crown and either destroys the Crown or throws it out near the carrier. Counted hits can
 * drop it according to LoseOn, and losing the last life calls Drop. Whether the carried crown
 * object is active is the state that both CanTake and Drop test.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

public class CrownCarrier : MonoBehaviour
{
    [SerializeField]private GameObject _myCrown;
    /// <summary>
    /// Chooses which damaged lives can make the carrier lose the crown; OnLifeRemoved reads it.
    /// </summary>
    [SerializeField]private LoseOn _loseOn; 
    [Tooltip("If you want the entity to be able to take the crown on the ground.")]
    [SerializeField]private bool _canTakeOnCollision;
    public bool CanTakeOnCollision => _canTakeOnCollision;

    [Header("Sounds")] 
    [SerializeField] AudioClip _onTakeSound;
    [SerializeField] AudioClip _onDropSound;
    
    /// <summary>
    /// Counts non-poison lives lost while carrying; it is reset in Start and after a drop that
    /// throws the crown out.
    /// </summary>
    private int _additionalHitTaken;

    /// <summary>
    /// The level Crown being carried, or null; HaveCrown turns it into a bool through Unity's
    /// object truthiness.
    /// </summary>
    private Crown _crown;

    private enum LoseOn
    {
        /// <summary>
        /// OnDeathOnly has no case in OnLifeRemoved, so with it the crown is lost only through
        /// OnLastLifeRemoved.
        /// </summary>
        OnDeathOnly, 
        OnEveryLifeRemoved,
        ChanceOnLifeRemoved,
        
    }

    
    private void Start()
    {
        if(!_myCrown){
            Debug.LogError(gameObject.GetFullPath()+" - No crown specified. Destroying myself.");
            GameObjectFactory.Destroy(this, 0f, true);
            return;
        }
        // Requires a Health on the same GameObject; the subscriptions below depend on it.
        Health health = GetComponent<Health>();
        health.OnLifeRemoved += OnLifeRemoved;
        health.OnLastLifeRemoved += OnLastLifeRemoved;
        _additionalHitTaken = 0;
        
        
        UpdateColor();
    }

    private void OnEnable()
    {
        // Clears the post-drop cooldown on re-enable; Unity stops a component's coroutines when
        // its GameObject is deactivated, so the delayed reset started in Drop may never run.
        _canTake = true;
    }

    private void UpdateColor()
    {
        ColorInfoData data = GetComponent<IHaveColorInfoData>().GetColorInfoData();
        Color color = data.MainColor;
        TrailRenderer trail = _myCrown.GetComponentInChildren<TrailRenderer>();
        MeshRenderer meshRenderer = _myCrown.GetComponentInChildren<MeshRenderer>();
        trail.startColor = color;
        trail.endColor = color;
        // Uses sharedMaterial, so the renderer points at the data's material asset rather than a
        // per-renderer instance.
        meshRenderer.sharedMaterial = data.LightenMaterial;
    }
    
    
    
    private void OnLastLifeRemoved(Health a, Component __)
    {
        Drop();
    }

    private void OnLifeRemoved(Health a, Health.TakeDamageEventArgs args)
    {
        // Poison damage never counts toward losing the crown.
        if(args.Source is PoisonModifier) return;
        _additionalHitTaken ++;
            
        // The counter is raised first, so if the stack computes 1 the first hit returns here and
        // the second reaches the switch.
        if(_additionalHitTaken <= AdditionalHitBeforeLoseCrownModifier.Compute(0) ) return;
        bool lose = false;
        switch(_loseOn)
        {
            case LoseOn.OnEveryLifeRemoved:
                lose = true; break;
            case LoseOn.ChanceOnLifeRemoved:
                // A 50 percent chance for each counted hit.
                lose = UnityEngine.Random.Range(0f,1f) < 0.5f;
                break;
        }
        // With OnDeathOnly, lose stays false and nothing happens here.
        if(lose) Drop();
    }

    
    /// <summary>
    /// Unsubscribes only if Health still exists at teardown.
    /// </summary>
    private void OnDestroy()
    {
        Health health = GetComponent<Health>();
        if(health){
            health.OnLifeRemoved -= OnLifeRemoved;
            health.OnLastLifeRemoved -= OnLastLifeRemoved;
        }
        
    }

    [NonSerialized] private bool _canTake = true;
    /// <summary>
    /// Number of extra counted hits tolerated before OnLifeRemoved considers dropping the crown.
    /// </summary>
    public Modifiers.ModifierStack<int> AdditionalHitBeforeLoseCrownModifier = new Modifiers.ModifierStack<int>();
    /// <summary>
    /// True only when a crown object is assigned, it is not already shown, and no post-drop
    /// cooldown is running.
    /// </summary>
    public bool CanTake()
    {
        if(!_myCrown){
            Debug.LogError("No crown specified => won't take");
            return false;
        }
        
        if(_myCrown.activeSelf) return false;
        if (!_canTake) return false;

        return true;
    }
    
    public System.Action OnTaken;
    public System.Action<bool> OnLost;
    /// <summary>
    /// Does nothing when CanTake is false. The Crown's own GameObject is left untouched here; Drop
    /// reactivates it later.
    /// </summary>
    public void Take(Crown crown)
    {
        if(!CanTake()) return;
        _myCrown.SetActive(true);
        _crown = crown;
        OnTaken?.Invoke();
        
        if(_onTakeSound)
            Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_onTakeSound);
    }

    public bool HaveCrown()
    {
        return _crown;
    }
    /// <summary>
    /// With destroyCrown the level Crown is destroyed; otherwise it is thrown out. Either way the
    /// carried crown is hidden and OnLost receives destroyCrown.
    /// </summary>
    public void Drop(bool destroyCrown = false)
    {
        // When nothing is carried, no event fires, so a second Drop, for example from the last
        // life after a hit drop, does nothing.
        if(!_myCrown.activeSelf) return;
        
        if(destroyCrown == true)
        {
            if (_crown) GameObjectFactory.Destroy(_crown.gameObject);
        }
        else if(_crown)
        {
            // Places the crown at the carried crown's position, 1.25 units up.
            _crown.transform.position = _myCrown.transform.position.WithY(1.25f);
            _crown.SetColor(GetComponent<IHaveColorInfoData>().GetColorInfoData());
            Rigidbody rigidbody = _crown.GetComponent<Rigidbody>();
            // Launch velocity is a random point inside the unit circle given Y 1, then scaled by
            // 1.5.
            rigidbody.velocity = UnityEngine.Random.insideUnitCircle.ToVector3WithY(1f) * 1.5f;
            rigidbody.angularVelocity = UnityEngine.Random.insideUnitSphere * 2f;
            
            if(_onDropSound)
                Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_onDropSound);
            
            _crown.GetComponent<StayInCorrectRoom>().PutInCorrectParent();
            _crown.gameObject.SetActive(true);
            // The crown refuses pickup for 1.5 seconds. With more than one hero, this carrier also
            // refuses for 2 seconds, so it cannot retake the crown at once.
            _crown.SetNotTakeableFor(1.5f);
            
            if(Globals.Instance.GetAllHeroes().Count() > 1)
            {
                _canTake = false;
                CoroutineUtils.StartCoroutineDoAfterXSec(this, 2f, () =>
                {
                    _canTake = true;
                });
            }
            
            _crown = null;
            _additionalHitTaken = 0;
        }
        else
        {
            Debug.LogError("Drop crown but no _crown?");
        }
        
        _myCrown.SetActive(false);
        OnLost?.Invoke(destroyCrown);
        
        
    }
    
}
