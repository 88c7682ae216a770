/*
 * Base behaviour for a totem that the shaman boss places on a socle. Initalize ties the totem to
 * the boss, takes the boss's color and turns its power on. Subclasses extend StartPower, EndPower
 * and PowerOnUpdate, and Update calls PowerOnUpdate every frame. The totem records the last hero
 * that damaged it and when, by matching the damage source's stats container against the heroes.
 * When destroyed, it raises OnDie, turns its power off and unregisters from the boss.
 */
using EPOOutline;

using System;
using System.Linq;

using UnityEngine;
using Stats;

public class ShamanTotem : MonoBehaviour, IHaveColor, IHaveColorInfoData
{
    [SerializeField] private ColorInfoData _colorInfoData;
    [SerializeField] private Outlinable _outlinable;
    [SerializeField, ColorUsage(false, true)] private Color _emmitiveColor;
    [SerializeField] private GameObject _particles;

    [SerializeField] private MeshRenderer[] _meshRenderersThatWillEmit;

    /// <summary>
    /// The last hero whose stats container matched a damage source, with the Time.time of that hit
    /// below; both are updated only when such a hero is found.
    /// </summary>
    [NonSerialized] public Hero LastHeroThatDamagedMe;
    [NonSerialized] public float TimeLastHeroDamagedMe;

    protected ShamanBoss _shamanBoss;

    public GameObject ThisMeshRendererGameObject { get; private set; }

    public event Action<ShamanTotem> OnDie;

    protected virtual void Awake()
    {
        _particles.GetComponent<SetableParticleSystemColor>().SetThisColorAndChildren(_emmitiveColor.CloneWithAlpha(1));
        GetComponent<Health>().OnLifeRemoved += OnLifeRemoved;

        // The first MeshRenderer found among the children; other totems' lightning is drawn to its
        // object.
        ThisMeshRendererGameObject = gameObject.GetComponentInChildren<MeshRenderer>().gameObject;
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        if (args.Source && args.Source.gameObject.TryGetComponent(out IGetableStatsContainer getableStats))
        {
            // Damage from any object that shares a hero's StatsContainer instance is credited to
            // that hero.
            Hero h = Globals.Instance.GetAllHeroes().FirstOrDefault(h => h.StatsContainer == getableStats.StatsContainer);
            if (h)
            {
                LastHeroThatDamagedMe = h;
                TimeLastHeroDamagedMe = Time.time;
            }
        }
    }

    private void OnDestroy()
    {
        // OnDie is raised before EndPower, so listeners such as ElectricalShamanTotem remove their
        // lightning to this totem first.
        OnDie?.Invoke(this);
        EndPower();

        Health health = GetComponent<Health>();
        if (health)
        {
            health.OnLifeRemoved -= OnLifeRemoved;
        }

        foreach (MeshRenderer meshRenderer in _meshRenderersThatWillEmit)
        {
            // Renderer.material returns a per-renderer copy, which is not freed with the object
            // and so is destroyed here.
            Destroy(meshRenderer.material);
        }

        if (_shamanBoss)
        {
            _shamanBoss.RemoveTotem(this);
        }
    }

    public virtual void Initalize(ShamanBoss boss)
    {
        _shamanBoss = boss;
        // AddTotem raises the boss's OnPutNewTotem before this totem's own StartPower runs.
        _shamanBoss.AddTotem(this);
        SetColor(_shamanBoss.GetColorInfoData());
        StartPower();
    }

    public virtual void StartPower()
    {
        _particles.SetActive(true);
    }

    public virtual void EndPower()
    {
        foreach (MeshRenderer meshRenderer in _meshRenderersThatWillEmit)
        {
            if (meshRenderer)
            {
                // Emitting renderers go back to plain white with no emission.
                meshRenderer.material.SetColor(Color.white);
                meshRenderer.material.SetEmissionColor();
            }
        }

        _particles.SetActive(false);
    }

    protected virtual void PowerOnUpdate() { }

    private void Update()
    {
        PowerOnUpdate();
    }

    public void SetColor(ColorInfoData colorInfo)
    {
        _colorInfoData = colorInfo;
        _outlinable.OutlineParameters.Color = colorInfo.EmitiveColor;
    }

    public Color GetColor()
    {
        return _colorInfoData.MainColor;
    }

    public ColorInfoData GetColorInfoData()
    {
        return _colorInfoData;
    }
}
