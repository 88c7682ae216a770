/*
 * A ghost cat pet that follows its hero and, when the entry of an undiscovered hidden room lies
 * near the hero, goes to sit at that entry and plays a "found something" sound. SetHero copies the
 * hero's colours onto the outline and the transparent material. Update calls SeekHiddenRoom
 * _seekRate times per second to pick the closest qualifying RoomEntry in the hero's current room.
 * MoveTo then either walks toward the target at a speed scaled by distance or idles facing the
 * hero once close. _soundPlayedTime limits the sound to once per 5 seconds and is reset when the
 * target entry changes.
 */
using System.Linq;
using UnityEngine;

public class GhostCat : MonoBehaviour, IPet
{
    [SerializeField] private Hero _hero;
    /// <summary>
    /// Distance below which the cat stops following the hero and idles.
    /// </summary>
    [SerializeField] private float _distanceMin;
    [SerializeField] private AnimatorWrapper _animator;
    [SerializeField] private Renderer _renderer;
    [SerializeField] private EPOOutline.Outlinable _outlinable;
    [SerializeField] private Achievements.AchievementInfo _animalsAchievement;
    [SerializeField] private AudioClip[] _foundSomethingSounds;
    /// <summary>
    /// Seeks per second: 1 means every second, 2 every half second.
    /// </summary>
    [SerializeField] private float _seekRate = 1f;
    [SerializeField] private float _seekRadius = 4f;

    private float _timeSinceLastSeek;
    /// <summary>
    /// Entry the cat is pointing out; null when none qualifies.
    /// </summary>
    private MapGenerator.RoomEntry _closestHiddenRoomEntry;
    /// <summary>
    /// Time the found sound last played; null means it plays at the next chance.
    /// </summary>
    private float? _soundPlayedTime;

    private void Awake()
    {
        if (_hero)
        {
            SetHero(_hero);
        }
    }

    public Hero GetHero() => _hero;
    public void SetHero(Hero hero)
    {
        _hero = hero;
        // Parented to the hero's parent, not to the hero, so it moves on its own.
        transform.SetParent(hero.transform.parent);
        ColorInfoData colorInfoData = _hero.GetComponent<ColorInfo>().Data;
        _outlinable.OutlineParameters.Color = colorInfoData.MainColor;
        _renderer.sharedMaterial = colorInfoData.TransparentMaterial;
        // Unlocks the animals achievement when the hero also has a "Wolf" amelioration.
        if (_hero.GetAmeliorationsWithName("Wolf").Any())
        {
            _animalsAchievement.Unlock();
        }
    }

    private void SeekHiddenRoom()
    {
        var previousEntry = _closestHiddenRoomEntry;
        // Resets the timer and the target up front, so each early return leaves no target until
        // the next seek.
        _timeSinceLastSeek = 0;
        _closestHiddenRoomEntry = null;

        var roomInfo = Globals.Instance.GetRoomTransformAtPosition(_hero.transform.position).GetComponent<MapGenerator.RoomInfo>();
        if (!roomInfo)
        {
            return;
        }

        // Among this room's entries linked to an undiscovered hidden room, takes the one nearest
        // the hero on the horizontal plane.
        var closestEntry = roomInfo.GetComponentsInChildren<MapGenerator.RoomEntry>()
                                   .Where(r => r.LinkedHiddenRoom && !r.LinkedHiddenRoom.IsDiscover)
                                   .OrderBy(r => _hero.transform.GetDistanceWithSameY(r.transform))
                                   .FirstOrDefault();

        if (!closestEntry)
        {
            return;
        }

        // Example: with _seekRadius 4, an entry 5 units away leaves no target, and the cat goes
        // back to the hero.
        if (_hero.transform.GetDistanceWithSameY(closestEntry.transform) > _seekRadius)
        {
            return;
        }

        _closestHiddenRoomEntry = closestEntry;
        // A new target resets the cooldown so its sound plays as soon as the cat arrives; finding
        // the same entry again keeps the cooldown.
        if (previousEntry != _closestHiddenRoomEntry)
        {
            _soundPlayedTime = null;
        }
    }

    private void SetWalkAnimation()
    {
        _animator.SetBool("Walk", true);
        _animator.SetBool("Jump", false);
        _animator.SetBool("Scream", false);
    }

    private void SetIddleAnimation(string iddleAnimationName)
    {
        _animator.SetBool("Walk", false);
        if(!string.IsNullOrEmpty(iddleAnimationName))
        {
            // Only sets the idle bool; SetWalkAnimation is what clears Jump and Scream again.
            _animator.SetBool(iddleAnimationName, true);
        }
    }

    private void MoveTo(Vector3 position, float distanceMin, string iddleAnimationName = null, bool teleportIfTooFar = false)
    {
        float distance = (transform.position - position).magnitude;
        if (distance < distanceMin)
        {
            SetIddleAnimation(iddleAnimationName);
            // While idle it turns toward the hero, even when sitting at an entry.
            transform.LookAtWithSameY(_hero.transform.position);

            if (_closestHiddenRoomEntry)
            {
                // Plays at most once every 5 seconds while the cat sits at a target entry.
                if (!_soundPlayedTime.HasValue || Time.time - _soundPlayedTime.Value > 5)
                {
                    _soundPlayedTime = Time.time;
                    Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_foundSomethingSounds.TakeOneRandom(), transform.position);
                }
            }
        }
        else
        {
            // Only the hero-following call allows this: beyond 10 units the cat jumps to the
            // target but keeps its own height.
            if (teleportIfTooFar && distance > 10f)
            {
                transform.position = position.WithY(transform.position.y);
                return;
            }

            float speed = _hero.Movable.Speed;
            // The multiplier grows from 1 to 1.5 over the 2 units past distanceMin and Lerp clamps
            // it there; e.g. distanceMin 1 and distance 2 gives 1.25.
            float speedMultiplier = Mathf.Lerp(1f, 1.5f, (distance - distanceMin) / 2f);
            float actualSpeed = speedMultiplier * speed;

            transform.position += transform.GetVectorToOther(position) * actualSpeed * Time.deltaTime;

            SetWalkAnimation();
            _animator.SetFloat("Speed", speedMultiplier);
            transform.LookAtWithSameY(position);
        }
    }

    private void Update()
    {
        _timeSinceLastSeek += Time.deltaTime;

        // Example: _seekRate 2 seeks every 0.5 seconds.
        if (_timeSinceLastSeek >= 1f / _seekRate)
        {
            SeekHiddenRoom();
        }

        if (_closestHiddenRoomEntry)
        {
            // The target sits 0.2 units from the entry centre, opposite the direction the entry
            // opens to.
            var target = _closestHiddenRoomEntry.GetRealWorldCenterPosition() + _closestHiddenRoomEntry.OpenToDirection.GetDirectionVector().ToVector3WithY0() * -0.2f;
            MoveTo(target, 0.1f, "Jump", false);
        }
        else
        {
            MoveTo(_hero.transform.position, _distanceMin, "Scream", true);
        }
    }

    public ColorInfoData GetColorInfoData() => _hero.GetColorInfoData();
}
