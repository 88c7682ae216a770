/*
 * A target robot that patrols a looped path with a NavMeshAgent and reacts to damage. Each life
 * lost triggers a hit animation and pauses the agent until that animation ends. It adds the amount
 * to a per-hero tally when the source is a hero's bullet, then plays an ouch line and raises
 * OnDamageTaken. Kill plays the death line, switches to the kill animation and destroys the agent
 * and this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TutorialLeelaRobot : MonoBehaviour
{
    [SerializeField] 
    private AnimatorWrapper _animatorWrapper;
    [SerializeField]
    private AnimationStateEventManager _animationEvents;
    [SerializeField] 
    private NavMeshAgent _navMeshAgent;
    [SerializeField] 
    private Transform[] _path;
    private int _pathIndex;
    [SerializeField]
    private Health _health;

    [Header("Audio")]
    [SerializeField] 
    private AudioSource _voiceAudioSource;
    [SerializeField]
    private AudioClip[] _ouchSounds;
    [SerializeField]
    private AudioClip _deathSound;

    /// <summary>
    /// Damage summed per hero and read back through GetDamageDealtToMeBy. A hero who never hit the
    /// robot reads as 0.
    /// </summary>
    private Dictionary<Hero, float> _heroesThatDealsDamageToMe;
    public System.Action OnDamageTaken;

    private void Awake()
    {
        _heroesThatDealsDamageToMe = new Dictionary<Hero, float>();
        _health.OnLifeRemoved += OnLifeRemoved;
        _animatorWrapper.SetBool("Walk", true);
        _animationEvents.RegisterEnd("Hit", OnHitAnimationEnd);
        _navMeshAgent.SetDestination(_path[0].position);
    }

    private void OnDestroy()
    {
        if (_health)
        {
            _health.OnLifeRemoved -= OnLifeRemoved;
        }

        if (_animationEvents)
        {
            _animationEvents.UnregisterEnd("Hit", OnHitAnimationEnd);
        }
    }

    public float GetDamageDealtToMeBy(Hero hero)
    {
        if (!_heroesThatDealsDamageToMe.ContainsKey(hero))
        {
            return 0;
        }
        return _heroesThatDealsDamageToMe[hero];
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        _animatorWrapper.SetTrigger("Hit");
        _navMeshAgent.isStopped = true;
        // Only bullets whose parent has a Hero are counted. Other sources still get the hit
        // reaction but are not tallied.
        Hero sourceHero = (args.Source as Bullet)?.GetParent()?.GetComponent<Hero>();
        if (sourceHero)
        {
            if (!_heroesThatDealsDamageToMe.ContainsKey(sourceHero))
            {
                _heroesThatDealsDamageToMe.Add(sourceHero, 0);
            }
            _heroesThatDealsDamageToMe[sourceHero] += args.Amount;
        }
        PlayVoice(_ouchSounds.TakeOneRandom());
        OnDamageTaken?.Invoke();
    }

    private void OnHitAnimationEnd()
    {
        if (_navMeshAgent)
            _navMeshAgent.isStopped = false;        
    }

    void Update()
    {
        transform.LookAtWithSameY(transform.position + _navMeshAgent.velocity);
        // Within 0.5 units of the current waypoint, the robot moves on to the next one and wraps
        // to the first. With 3 points the index goes 0, 1, 2, 0.
        if ((transform.position - _path[_pathIndex].position).magnitude <= 0.5f)
        {
            _pathIndex = (_pathIndex + 1) % _path.Length;
            _navMeshAgent.SetDestination(_path[_pathIndex].position);
        }
    }

    public void Kill()
    {
        PlayVoice(_deathSound, force: true);
        _animatorWrapper.ResetTrigger("Hit");
        _animatorWrapper.SetTrigger("Kill");
        GameObjectFactory.Destroy(_navMeshAgent);
        GameObjectFactory.Destroy(this);
    }
    
    private void PlayVoice(AudioClip audioClip, bool force = false)
    {
        // A clip that is already playing is left alone unless forced. Rapid hits don't cut each
        // other off, while the death line always plays.
        if (!_voiceAudioSource.isPlaying | force)
        {
            _voiceAudioSource.clip = audioClip;
            _voiceAudioSource.Play();
        }
    }
}
