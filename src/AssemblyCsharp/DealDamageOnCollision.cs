/*
 * Damages whatever it touches at most once per tick per target, through the collision enter and
 * stay callbacks. Targets on another team take _otherTeamDamage and get an impact notification.
 * Targets without a team take _noTeamDamage, and same-team targets are ignored. A list of recent
 * hits with their times enforces the rate.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DealDamageOnCollision : MonoBehaviour
{
    [SerializeField] float _otherTeamDamage = 1f;
    [SerializeField] int _noTeamDamage = 1;
    [SerializeField] float _tickPerSecond = 1f;

    private Team _team;

    private List<TargetWithTime> _targets;

    struct TargetWithTime
    {
        public GameObject Target;
        public float Time;
    }

    void Awake()
    {
        _targets = new List<TargetWithTime>();
        _team = GetComponent<HaveTeam>().Team;
    }

    void HandleCollision(Collision collision)
    {
        var time = Time.time;
        // Drops entries older than one tick period, or whose target was destroyed. For example, 2
        // ticks per second gives a 0.5 second window, so a one-second contact hits about twice.
        float frameLimit = time - 1f / _tickPerSecond;
        _targets.RemoveAll(t => !t.Target || t.Time < frameLimit);

        GameObject other = collision.gameObject;
        if (_targets.Any(t => t.Target == other)) //check if target was already hit during this tick
        {
            return;
        }

        if (!other.TryGetComponent(out Health health))
        {
            return;
        }

        // Same-team targets are never recorded, so they are checked again on every contact.
        if (other.TryGetComponent(out HaveTeam haveTeam))
        {
            if (_team != haveTeam.Team)
            {
                health.RemoveLife(this, _otherTeamDamage);
                // Uses the first contact point of this collision for the impact.
                Vector3 contactPoint = collision.contacts.First().point;
                Quaternion direction = Quaternion.LookRotation(other.transform.position.GetVectorToOtherWithSameY(contactPoint));

                if (other.TryGetComponent(out ProjectileImpactHandler impact))
                {
                    impact.OnContact(gameObject, contactPoint, _otherTeamDamage);
                }

                _targets.Add(new TargetWithTime(){Target=other, Time=time});
            }
        }
        else
        {
            health.RemoveLife(this, _noTeamDamage);
            _targets.Add(new TargetWithTime(){Target=other, Time=time});
        }
    }
    
    void OnCollisionStay(Collision collision){
        HandleCollision(collision);
    }

    void OnCollisionEnter(Collision collision)
    {
        HandleCollision(collision);
    }
}
