/*
 * Keeps a room concealed until the hero walks into its trigger. Hide deactivates _hidder and turns
 * off every renderer under _wallsParent. The first hero entry restores them, plays sounds, opens
 * the room entry and unlocks an achievement. A hero-team projectile hitting _projectileExternLogic
 * only opens the entry, without revealing the room. Initialize must supply the RoomEntry before
 * either path runs, and Hide must run before the hero enters, since the reveal walks the list Hide
 * builds.
 */
using UnityEngine;

public class HiddenRoom : MonoBehaviour
{
    [SerializeField]
    private TriggerColliderEventCaller _triggerColliderEventCaller = null;
    [SerializeField]
    private GameObject _hidder = null;
    [SerializeField]
    private GameObject _wallsParent = null;
    [SerializeField]
    private AudioClip _onDiscoverSound = null;
    [SerializeField]
    private ProjectileExternLogic _projectileExternLogic = null;
    [SerializeField]
    private Achievements.AchievementInfo _onDiscoverAchievement = null;
    [SerializeField]
    private Vector3 _colliderMargin = new Vector3(0.3f, 0f, 0.3f);

    private MapGenerator.RoomEntry _roomEntry;

    public MapGenerator.RoomEntry RoomEntry => _roomEntry;
    public bool IsDiscover { get; private set; }

    private System.Collections.Generic.List<Renderer> _disabledRenderers;

    private void Awake()
    {
        _triggerColliderEventCaller.GetComponent<BoxCollider>().size -= _colliderMargin;
        _triggerColliderEventCaller.OnEnter += OnSomethingEnter;
        // Plain assignment, so it replaces any handler set earlier.
        _projectileExternLogic.OnCollision = OnProjectileCollision;
    }

    public void Hide()
    {
       _hidder.gameObject.SetActive(false);

        _disabledRenderers = new System.Collections.Generic.List<Renderer>();
        foreach (var renderer in _wallsParent.GetComponentsInChildren<Renderer>())
        {
            _disabledRenderers.Add(renderer);
            renderer.enabled = false;
        }
    }

    private void OnProjectileCollision(Projectile projectile)
    {
        if (projectile.Team == Team.Hero)
            OpenEntry();
    }

    public void Initialize(MapGenerator.RoomEntry roomEntry)
    {
        _roomEntry = roomEntry;
    }

    private void OpenEntry()
    {
        // Opens the entry only when it is not already open, so projectiles and discovery can both
        // call it.
        if (_roomEntry.DoorState != MapGenerator.RoomEntry.State.Open)
            _roomEntry.Open(false, false);
    }

    private void OnSomethingEnter(object caller, Collider collider)
    {
        if (IsDiscover)
            return;

        // Avoid detection from projectiles and enemies
        if (collider.gameObject.layer != Globals.HeroLayer)
            return;

        // Unsubscribing means later overlaps never reach this handler again.
        _triggerColliderEventCaller.OnEnter -= OnSomethingEnter;

        _hidder.gameObject.SetActive(true);

        foreach (var renderer in _disabledRenderers)
        {
            // Renderers destroyed since Hide fail Unity's null check and are skipped.
            if (renderer)
                renderer.enabled = true;
        }

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_onDiscoverSound);

        if (collider.gameObject.TryGetComponent(out Hero hero))
            hero.HeroSoundsPlayer.PlayFindHiddenRoom();

        OpenEntry();

        IsDiscover = true;
        _onDiscoverAchievement.Unlock();
    }

    private void OnDrawGizmosSelected()
    {
        BoxCollider boxCollider = _triggerColliderEventCaller.GetComponent<BoxCollider>();
        if (!boxCollider)
            return;

        Gizmos.color = Color.blue.CloneWithAlpha(0.5f);
        Gizmos.DrawCube(boxCollider.bounds.center, boxCollider.bounds.size - _colliderMargin);
    }

    public Bounds GetColliderBounds()
    {
        Bounds bounds = _triggerColliderEventCaller.GetComponent<BoxCollider>().bounds;
        bounds.size += _colliderMargin;
        return bounds;
    }
}
