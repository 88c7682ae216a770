/*
 * Once awake, periodically heals the other attackable enemies within _radius and raises their
 * maximum health by a percentage modifier while they stay in range. A timer replays the particles
 * every 1/_healRate seconds, and the heal itself runs on a later update once the effect reports
 * that it is playing. The added modifiers are kept in a ModifiersKeeper, removed from targets that
 * leave the range, and all cleared when this component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealArroundAI : EnemyAI
{
	[SerializeField] private float _maxHealthRatioToAdd = 0.5f;
	[Tooltip("Not perfectly that cause we wait the particle system to be over")]
	[SerializeField] private float _healRate = 1f;
	[SerializeField] private float _healPerSecond = 10f;
	[SerializeField] private float _radius = 4f;
	[SerializeField] private ParticleSystemWrapper _particleSystem;
	[SerializeField] private AudioClip _healSound;
	private bool _isHealing;
	private Health[] _maxHealthAppliedOn;
	private Modifiers.ModifiersKeeper _addedModifiers;
	private float _time;


	protected override void OnWakeUp()
	{
		base.OnWakeUp();

		_maxHealthAppliedOn = new Health[0];
		_addedModifiers = new Modifiers.ModifiersKeeper();

		_particleSystem.Play();
		DoHeal();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		_addedModifiers?.ClearAllInstantiated();
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();
		
		if (_isHealing && _particleSystem.ParticleSystem.isPlaying)
		{
			_isHealing = false;
			DoHeal();
		}
		else
		{
			_time += Time.deltaTime;
			
			if (_time >= 1f / _healRate)
			{
				_time = 0;
				_particleSystem.Clear();
				_particleSystem.Play();
				_isHealing = true;
			}
		}
	}

	private IEnumerable<Health> GetTargets()
	{
		var colliders = Globals.Instance.GetAllAttackableCloseEnemies(transform.position.WithY(0), _radius);
        foreach (var collider in colliders)
        {
            // This enemy and any other healer are skipped, so healers never heal or boost each
            // other.
            if(collider == _enemy.gameObject || collider.GetComponent<HealArroundAI>())
                continue;

            Health health = collider.GetComponent<Health>();
            if(health)
            {
                if(health == _enemy.Health)
                    continue;

                yield return health;
            }
        }
	}

	/// <summary>
	/// Adds the modifier only to targets that were missing from the previous heal's list, so a
	/// target that stays in range is boosted once.
	/// </summary>
	private void AddMaxHealthModifierIfNeeded(Health[] healths)
	{
		foreach (var health in healths)
		{
			if (!_maxHealthAppliedOn.Contains(health))
			{
				_addedModifiers.AddModifier(health.MaxHealthModifiers.AddPercentageBase(_maxHealthRatioToAdd));
			}
		}
	}

	private void DoHeal()
	{
		Health[] targets = GetTargets().ToArray();

		AddMaxHealthModifierIfNeeded(targets);

		foreach (var target in targets)
		{
			// Each heal gives _healPerSecond / _healRate; with 10 and 2, that is 5 life every 0.5
			// s.
			target.AddLife(_healPerSecond / _healRate);
		}

		foreach (var noMoreTarget in _maxHealthAppliedOn.Where(h => !h || !targets.Contains(h)))
		{
			if (noMoreTarget)
			{
				_addedModifiers.RemoveModifierInstanciatedOn(noMoreTarget.MaxHealthModifiers);
			}
		}

		_maxHealthAppliedOn = targets;

		if (_healSound)
			Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_healSound, transform.position, 0.6f);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = UnityEngine.Color.blue.CloneWithAlpha(0.25f);
		Gizmos.DrawSphere(transform.position, _radius);
	}
}
