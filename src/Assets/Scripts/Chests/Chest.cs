/*
 * Drives a chest that sits in the level, may be reserved for one hero, and hands out content that
 * subclasses create. Initialize picks the owning hero (fixed, by index or random) and tints
 * sparkles, light, outline and lightened materials with that hero's colors. It also links the UI
 * object found on _chestUI, and it must run before Start or Open, since Open throws otherwise. The
 * first take by an allowed hero opens the chest, pushing its lids off with physics and showing the
 * UI; later takes go to InternalHeroTake. Collider enter and exit events keep the localized
 * tooltip and the icon in step with the locked, open and empty flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.VFX;
using EPOOutline;

public abstract class Chest : TakeableWithCollider, IUnlockable
{
	#region  - Events -
    /// <summary>
    /// Raised at the end of a successful Initialize; a chest that destroys itself during hero
    /// selection never raises it.
    /// </summary>
    public event Action<Chest> OnInitialized;
    /// <summary>
    /// The second argument is the GameObject passed to Open, null when Open got no source, as with
    /// the automatic open in Start.
    /// </summary>
    public event Action<Chest, GameObject> OnOpened;
    public event Action<Chest> OnDestroyed;
    public event Action<Chest> OnEnabled;
    public event Action<Chest> OnDisabled;
	#endregion

	#region  - Private Variables -
    [SerializeField] 
    protected bool _initiliazeOnAwake;
    [SerializeField] 
    protected GameObject _chestUI;
    [SerializeField] 
    private int _onlyForHeroIndex = -1;
    [SerializeField] 
    protected Hero _onlyForHero;
    [SerializeField] 
    private bool _onlyForRandomHero;
	[SerializeField]
	private bool _isLocked;

    /// <summary>
    /// Parts whose material switches to the hero's lighten material, or to the transparent material
    /// once the chest is empty.
    /// </summary>
    [SerializeField]
    private List<MaterialIdentifier> _chestLightenParts;

    [SerializeField]
    private GameObject[] _chestTops;

    [SerializeField]
    private VisualEffectWrapper _sparkles;
    [SerializeField]
    private VisualEffectWrapper _openSparkles;
    [SerializeField]
    private Light _light;

    [SerializeField]
    private bool _automaticOpen;


    [Serializable]
    private class MaterialIdentifier
		{
            public MeshRenderer MeshRenderer;
            /// <summary>
            /// A negative value replaces the renderer's single shared material; otherwise only this
            /// slot is swapped.
            /// </summary>
            public int MaterialIndex = -1;
		}

    [SerializeField] 
    protected Transform _spawnParent;
    [SerializeField] 
    protected Outlinable _chestOutlinable;
    [SerializeField] 
    protected TMP_Text _tooltipText;
    [SerializeField] 
    protected Image _image;

    [SerializeField] 
    private Sprite _exclamationImage;
    [SerializeField] 
    private Sprite _lockedImage;

    [SerializeField, ReadOnlyField]
    private bool _isOpen = false;

    [SerializeField]
    private ColorInfoData _colorInfoData;
    [SerializeField]
    private AudioClip _openSound;
    [SerializeField]
    private AudioClip _takeSound;
	#endregion

	#region  - Abstract Methods -
    protected abstract void InternalInitialize(System.Random random);
    protected abstract void InternalSpawnObject();
    protected abstract bool InternalHeroTake(Hero hero);
	#endregion

	#region  - Public Variables -
    /// <summary>
    /// Fetched with GetComponent on every access, so _chestUI must carry a component implementing
    /// IChestUISpawnableObject.
    /// </summary>
    protected IChestUISpawnableObject ChestUISpawnableObject => _chestUI.GetComponent<IChestUISpawnableObject>();

    public Hero OnlyForHero => _onlyForHero;
    public int OnlyForHeroIndex => _onlyForHeroIndex;
    public bool IsLocked => _isLocked;
    public bool IsOpen => _isOpen;
    public bool IsEmpty => _isEmpty;
    public bool Initialized => _initialized;
	#endregion

	/// <summary>
	/// Set through SetEmpty once the content is gone; it blocks taking and suppresses the tooltip.
	/// </summary>
	private bool _isEmpty = false;





	#region  - Initialization -
    /// <summary>
    /// Shared with subclasses; after Initialize it is never null.
    /// </summary>
    protected System.Random _random;

	private bool _initialized = false;

	protected override void Awake()
	{
		base.Awake();

        // _random is handed to Initialize as is; a null value is replaced there by a new
        // System.Random.
        if(_initiliazeOnAwake)
		{
            Debug.Log($"({this.name}) Initialize on awake.");
			Initialize(_random);
		}
	}

    public void Initialize(System.Random random)
    {
        Debug.Log(string.Format("({0} - {1}) Initialize.", GameObjectUtils.GetFullPath(gameObject), gameObject.GetInstanceID()));

        _isEmpty = false;
        _random = random;
        _random ??= new System.Random();

        
        // A predefined index or random choice goes through SetOnlyForDefinedHero; otherwise the
        // serialized _onlyForHero is applied, where null means any hero.
        if (_onlyForHeroIndex >= 0 || _onlyForRandomHero)
		{
            if(!SetOnlyForDefinedHero())
            {
                // The chest has already scheduled its own destruction, so the remaining setup and
                // OnInitialized are skipped and _initialized stays false.
                return;
            }
		}
		else
		{
            SetOnlyForHero(_onlyForHero);
        }
        

        SetCorrectIcon();

        ChestUISpawnableObject.SetChest(this);
        // The UI learns its chest here but stays hidden until Open shows it.
        _chestUI.gameObject.SetActive(false);

        InternalInitialize(random);

        // From here on InternalSetOnlyForHero throws, so the owning hero must be chosen before
        // this point.
        _initialized = true;
        OnInitialized?.Invoke(this);
    }
	#endregion

	/// <summary>
	/// Open chests show no icon whatever the lock state; closed ones show the lock sprite when
	/// locked and the exclamation sprite otherwise.
	/// </summary>
	private void SetCorrectIcon()
	{
        Sprite icon;
        if(_isOpen)
		{
            icon = null;
		}
		else if(_isLocked)
		{
            icon = _lockedImage;
        }
        else
        {
            icon = _exclamationImage;
        }

        SetIcon(icon);
    }

	/// <summary>
	/// Open throws if the chest is not initialized, so an automatic-open chest must be initialized
	/// on Awake or before its first frame.
	/// </summary>
	protected virtual void Start()
    {
        if(_automaticOpen)
        {
            Open();
        }
        else
        {
            SetClosedHeroFarText();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        OnDestroyed?.Invoke(this);
    }

    #region  - Open -
    public virtual void Open(GameObject source = null)
    {
        if (!_initialized) { throw new Exception("Chest not initialized"); }
        // Calling Open on an already open chest does nothing.
        if(_isOpen) {  return; }

        _isOpen = true;

        // _isOpen is never reset in this class, so the outline is not needed again.
        GameObjectFactory.Destroy(_chestOutlinable);

        foreach (var chestTop in _chestTops)
		{
            // Each lid becomes a physics body and gets an explosion impulse (force 3, radius 1,
            // upward modifier 0.25) from the chest center raised to the lid's own height.
            var rb = chestTop.AddComponent<Rigidbody>();
            var hookedPosition = transform.position.WithY(chestTop.transform.position.y);
            rb.AddExplosionForce(3, hookedPosition, 1, 0.25f, ForceMode.Impulse);

            Vector3 force;
            // Second push: several lids fly outward from the center at 0.5; a single lid flies
            // away from the opener at a random 0.5 to 2; with no opener it takes a random
            // direction from insideUnitCircle, scaled by 1 to 1.2.
            if(_chestTops.Length > 1)
			{
                force = (chestTop.transform.position - transform.position).normalized * 0.5f;
			}
            else if(source)
			{
                force = (chestTop.transform.position - source.transform.position).normalized * UnityEngine.Random.Range(0.5f, 2f);
            }
            else
			{
                force = UnityEngine.Random.insideUnitCircle.ToVector3WithY(0.5f) * UnityEngine.Random.Range(1, 1.2f);
            }
		    rb.AddForce(force, ForceMode.Impulse);
        }
        _sparkles.Play();
        PlayNotifyEffects();
        // Spawning comes before showing the UI so UpdateSpawnedObjectDisplay has content to draw.
        SpawnObject();

        _chestUI.gameObject.SetActive(true);
        UpdateSpawnedObjectDisplay();
        // Switches the prompt from open wording to take wording if an accepted hero stands nearby.
        UpdateTooltipText();

        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_openSound, transform.position);

        OnOpened?.Invoke(this, source);
    }

    protected virtual void UpdateSpawnedObjectDisplay()
    {
        SetIcon(null);
        ChestUISpawnableObject.UpdateDisplay();
    }

    /// <summary>
    /// Returns false after destroying the chest when the index cannot match a hero. Example with 2
    /// heroes: index 3 without the random flag destroys it; with the flag, _random.Next(2) gives 0
    /// or 1 and the chest is assigned that hero.
    /// </summary>
    public bool SetOnlyForDefinedHero()
    {
        var heroes = Globals.Instance.GetAllHeroes().ToArray();
        if (_onlyForHeroIndex <= -1 && !_onlyForRandomHero)
        {
            throw new Exception("Hero is not predefined for this chest. Just use SetOnlyForHero");
        }
        if (_onlyForHeroIndex >= heroes.Length && !_onlyForRandomHero)
        {
            //not needed anymore
            GameObjectFactory.Destroy(gameObject);
            return false;
        }
        if(_onlyForRandomHero)
		{
            if(_onlyForHeroIndex > 0) { Debug.LogWarning($"Overriding _onlyForHeroIndex with a random value. (you may want to uncheck _onlyForRandomHero)"); }
            _onlyForHeroIndex = _random.Next(heroes.Length);
        }
        // Reached with a random pick only when there are no heroes: Next(0) returns 0, which is
        // not below a length of 0.
        if (_onlyForHeroIndex >= heroes.Length)
        {
            Debug.LogError($"Chest init error: Random ? {_onlyForRandomHero}. {_onlyForHero} > {heroes.Length} so destroy myself");
            GameObjectFactory.Destroy(gameObject);
            return false;
        }
        InternalSetOnlyForHero(heroes[_onlyForHeroIndex]);
        return true;
    }

    /// <summary>
    /// Only for chests with no predefined index or random flag and, through InternalSetOnlyForHero,
    /// only before Initialize completes.
    /// </summary>
    public void SetOnlyForHero(Hero hero)
    {
        if (_onlyForHeroIndex >= 0 || _onlyForRandomHero)
        {
            throw new Exception("Hero is predefined for this chest. Just use SetOnlyForDefinedHero");
        }
        InternalSetOnlyForHero(hero);
    }

    private Color _sparklesLastSetColor;
    protected void SetSparklesColor(Color color)
	{
        // Remembered so OnEnable can reapply the color.
        _sparklesLastSetColor = color;
        _sparkles.SetVector4("Color", color);
        if (_openSparkles)
        {
            _openSparkles.SetVector4("Color", color);
        }
    }

    protected void SetLightColor(Color color)
	{
        _light.color = color;
	}
	

    /// <summary>
    /// A null hero keeps the serialized _colorInfoData and gives the icon a black shadow; a hero
    /// replaces the data with its own colors, used for sparkles, light, UI, shadow, outline and
    /// lighten materials.
    /// </summary>
    protected virtual void InternalSetOnlyForHero(Hero hero)
    {
        if(_initialized)
		{
            throw new Exception("Already initialized. Should call SetOnlyForHero before initialization.");
		}

        _onlyForHero = hero;
        if(_onlyForHero != null)
		{
            _colorInfoData = _onlyForHero.GetColorInfoData();
        }


        var color = _colorInfoData.MainColor;
        SetSparklesColor(_colorInfoData.MainColor);
        SetLightColor(color);

        ChestUISpawnableObject.SetColor(color);


        _image.color = Color.white;
        _image.GetComponent<Coffee.UIEffects.UIShadow>().effectColor = _onlyForHero == null ? Color.black : color;

        _chestOutlinable.OutlineParameters.Color = color;

        SetChestLightenPartMaterial(_colorInfoData.LightenMaterial);
    }
    #endregion


    #region - Instantiation Interactions-
    /// <summary>
    /// Reapplies the last sparkle color each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        SetSparklesColor(_sparklesLastSetColor);
        OnEnabled?.Invoke(this);
    }

    private void OnDisable()
    {
        OnDisabled?.Invoke(this);
    }
	#endregion

	private bool IsCorrectHero(Hero hero)
    {
        // A chest with no assigned hero accepts every hero.
        return _onlyForHero == null || hero == _onlyForHero;
    }













	#region - Texts -
    private void SetClosedHeroFarText()
    {
        // Null serves as the no-prompt state, also used for empty chests.
        SetTooltipText(null);
    }
    private void SetClosedHeroCloseText()
    {
        LocalizedString localizedString;
        // Control strings are built for the assigned hero alone, or for every hero the detector
        // currently sees when the chest is open to all.
        var heroesIn = _onlyForHero ? _onlyForHero.Yield().ToArray() : _heroDetector.GetHeroesIn().ToArray();

        // Priority: locked, then empty (no prompt), then open (take prompt), then closed (open
        // prompt); both prompts use the Take input action.
        if (_isLocked)
        {
            localizedString = new LocalizedString() { TableReference = "Default", TableEntryReference = "CHEST_LOCKED" };
        }
        else if(_isEmpty)
        {
            localizedString = null;
        }
        else if(_isOpen)
		{
            var takeString = Globals.Instance.GetControlString(heroesIn, PlayerInputHandler.InputActionType.Take);
            localizedString = new LocalizedString() { TableReference = "Default", TableEntryReference = "CHEST_TAKE" };
            localizedString.AddOrSetParameter("input", takeString);
        }
        else 
        {
            var openString = Globals.Instance.GetControlString(heroesIn, PlayerInputHandler.InputActionType.Take);
            localizedString = new LocalizedString() { TableReference = "Default", TableEntryReference = "CHEST_OPEN" };
            localizedString.AddOrSetParameter("input", openString);
        }

        SetTooltipText(localizedString);
    }
    public bool IsTooltipTextActive()
    {
        return !_tooltipText.IsEmptyLocalizedString();
    }
    private void SetTooltipText(LocalizedString localizedString)
    {
        _tooltipText.SetLocalizedString(localizedString);
        // The layout is rebuilt before the pop-in so the parent sizes to the new text; the text
        // then scales from 0 to 1 over 0.25 s.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_tooltipText.transform.parent.ToRectTransform());
        _tooltipText.transform.localScale = Vector3.zero;
        _tooltipText.transform.DOScale(Vector3.one, 0.25f)
            .SetEase(Ease.OutCubic);
        // Forwarded so the chest UI can react to the same prompt.
        ChestUISpawnableObject.OnSetChestTooltip(localizedString);
    }
	#endregion



	#region  - Trigger ViewModel -
    protected override bool IsTakeableBy(Hero hero)
    {
        // Used by the base take logic and by HeroTake after each take.
        return IsCorrectHero(hero) && !_isLocked && !_isEmpty;
    }
    private bool DetectorContainsCorrectHero()
    {
        return _onlyForHero == null || _heroDetector.GetHeroesIn().Any(h => IsCorrectHero(h));
    }

    protected void UpdateTooltipText()
    {
        // The near prompt needs at least one detected hero that the chest accepts; otherwise the
        // far state clears it.
        if (_heroDetector.HeroesState != HeroDetector.State.NoHero && DetectorContainsCorrectHero())
        {
            SetClosedHeroCloseText();
        }
        else
        {
            SetClosedHeroFarText();
        }
    }
    protected override void OnHeroInCollider(Hero hero)
    {
        base.OnHeroInCollider(hero);
        // Other heroes entering leave the prompt unchanged.
        if (IsCorrectHero(hero))
        {
            SetClosedHeroCloseText();
        }
    }
    protected override void OnHeroOutOfCollider(Hero hero)
    {
        base.OnHeroOutOfCollider(hero);
        if (IsCorrectHero(hero))
        {
            // Rechecks the heroes still detected instead of clearing outright, so another accepted
            // hero inside keeps the prompt.
            UpdateTooltipText();
        }
    }

    private void SetChestLightenPartMaterial(Material material)
    {
        foreach (var c in _chestLightenParts)
        {
            if(c.MaterialIndex >= 0)
			{
                // The array is copied out, one slot replaced, and written back as shared materials
                // so the renderer uses the change.
                var materials = c.MeshRenderer.materials;
                materials[c.MaterialIndex] = material;
                c.MeshRenderer.sharedMaterials = materials;
            }
			else
			{
                c.MeshRenderer.sharedMaterial = material;
            }
        }
    }

    /// <summary>
    /// Called when the content is gone: stops sparkles, turns the light off, switches lighten parts
    /// to the transparent material and hides the UI; SetNotEmpty restores sparkles, light and
    /// lighten material.
    /// </summary>
    protected void SetEmpty()
    {
        _isEmpty = true;
        _sparkles.Stop();
        PlayNotifyEffects();
        _light.enabled = false;
        SetChestLightenPartMaterial(_colorInfoData.TransparentMaterial);

        UpdateTooltipText();
        ChestUISpawnableObject.SetEmpty();
    }
    protected void SetNotEmpty()
    {
        _isEmpty = false;
        _sparkles.Play();
        PlayNotifyEffects();
        _light.enabled = true;
        SetChestLightenPartMaterial(_colorInfoData.LightenMaterial);
    }
    private void SetIcon(Sprite icon)
    {
        // Does nothing when the chest has no icon image; a null sprite hides the image object.
        if (!_image) { return; }
        if (icon == null)
        {
            _image.gameObject.SetActive(false);
            return;
        }
        _image.gameObject.SetActive(true);

        _image.sprite = icon;
    }

    protected virtual void OnSpawnObjectChange()
    {
        ChestUISpawnableObject.UpdateDisplay();
    }

    protected void SpawnObject()
    {
        InternalSpawnObject();
        OnSpawnObjectChange();
    }

    public override void HeroTake(Hero hero)
    {
        // A locked chest ignores takes; a closed chest's first take only opens it with the hero as
        // source, and only later takes reach InternalHeroTake.
        if (_isLocked) { return; }
        if (!_isOpen)
        {
            Open(hero.gameObject);
            return;
        }

        // Sound and UI refresh happen only on a successful take.
        if (InternalHeroTake(hero))
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_takeSound);
            OnSpawnObjectChange();
        }
        // The hero is told to drop this chest once it no longer qualifies, for example after the
        // chest became empty.
        if (!IsTakeableBy(hero))
        {
            hero.SetNotTakeable(this);
        }
    }
    /// <summary>
    /// Only the flag and icon change; an open chest keeps no icon either way.
    /// </summary>
    public void Lock()
    {
        if (_isOpen)
        {
            Debug.LogWarning("Lock while open ?");
        }
        _isLocked = true;
        SetCorrectIcon();
    }

    public void Unlock()
    {
        if (_isOpen)
        {
            Debug.LogWarning("Unlock while open ?");
        }
        _isLocked = false;
        SetCorrectIcon();
    }

    public void PlayNotifyEffects()
    {
        if (_openSparkles)
        {
            _openSparkles.Play();
        }
    }
	#endregion
    /// <summary>
    /// Prefers the assigned hero's PlayerIndex; otherwise the configured or randomly drawn index,
    /// which is -1 when neither was set.
    /// </summary>
    public int? GetHeroIndex()
	{
        if (OnlyForHero)
        {
            return OnlyForHero.PlayerIndex;
        }
        else
        {
            return OnlyForHeroIndex;
        }
    }
}
