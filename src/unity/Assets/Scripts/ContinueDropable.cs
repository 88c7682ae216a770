/*
 * A continue pickup: when a collider with a Hero component enters its trigger, it destroys itself,
 * spawns an optional effect and sound, adds one global or one level continue through
 * ContinuesManager, and shows a "+1" pop text. Through IUnlockable it can start locked. Locking
 * greys its materials and disables its collider and outline until Unlock restores them. Under a
 * no-continue difficulty it destroys itself in Awake.
 */
using EPOOutline;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContinueDropable : MonoBehaviour, IUnlockable
{
    [SerializeField]
    private AudioClip _audioClip;
    [SerializeField]
    private GameObject _effect;
    [SerializeField]
    private MeshRenderer _renderer;
    [SerializeField]
    private Outlinable _outlinable;
    [SerializeField]
    private bool _isLocked;
    [SerializeField]
    private bool GlobalContinue = true;

    private Dictionary<Material, Color> _initialColors;
    private Dictionary<Material, Color> _initialEmitiveColors;

    public bool IsLocked => _isLocked;

    private void Awake()
    {
        // because we can add continue from bonus
        if (GlobalSettings.GameDifficulty.NoContinue)
        {
            Debug.LogError("Have a continue but no continue wanted. Destroy myself.");
            Destroy(gameObject);
        }

        if (_isLocked)
            Lock();
    }

    public void Lock()
    {
        // Stores each material's color and emission before greying it, keyed by the renderer's
        // material instances, so Unlock can restore them; Unlock therefore needs Lock to have run
        // first.
        _initialColors = new Dictionary<Material, Color>();
        _initialEmitiveColors = new Dictionary<Material, Color>();
        foreach (Material material in _renderer.materials)
        {
            _initialColors[material] = material.color;
            _initialEmitiveColors[material] = material.GetEmissionColor();
            material.color = Color.gray;
            material.SetEmissionColor(null);
        }

        // Disabling the collider stops OnTriggerEnter, so a locked pickup cannot be collected.
        GetComponent<Collider>().enabled = false;
        _outlinable.enabled = false;
    }

    public void Unlock()
    {
        foreach (Material material in _renderer.materials)
        {
            material.color = _initialColors[material];
            material.SetEmissionColor(_initialEmitiveColors[material]);
        }

        GetComponent<Collider>().enabled = true;
        _outlinable.enabled = true;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!collider.GetComponent<Hero>())
            return;

        // Destroy is deferred to the end of the frame, so transform is still readable in the lines
        // below.
        Destroy(gameObject);

        if (_effect)
            GameObjectFactory.Instantiate(_effect, transform.position, transform.rotation, transform.parent);

        if (_audioClip)
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_audioClip);

        if (GlobalContinue)
            Globals.Instance.ContinuesManager.AddGlobalContinue();
        else
            Globals.Instance.ContinuesManager.AddLevelContinue();

        // A global pickup uses sprite index 7 shown for 2 seconds; a level pickup uses index 6
        // shown for 1.5 seconds.
        int chestIconIndex = GlobalContinue ? 6 + 1 : 6;
        float displayTime = GlobalContinue ? 2f : 1.5f;

        Globals.Instance.DamagePopTextFactory.SpawnPopText(string.Format("+1<sprite=\"chestIcons\" index={0} tint=1/>", chestIconIndex), displayTime, new Color(1f, 0.2f, 0.6f), transform.position);
    }
}
