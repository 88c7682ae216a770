/*
 * Spawns pickups as the attached Health loses life. There is one drop for each full _pcAmount
 * fraction of max health lost since the last drop. Hits and the killing blow both run the same
 * check. Each drop is a weighted-random prefab placed on the navmesh near the enemy, with a
 * scale-in tween and an optional sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class DropOnDamage : MonoBehaviour {
	[SerializeField] private DropInfo[] _drops;
	[SerializeField] private float _pcAmount = .1f;
	[SerializeField] private float _radius = 1f;
	[SerializeField] private AudioClip _onDropSound;

	private Health _health;
	/// <summary>
	/// Health level at which the last drop was counted. It starts at max health and moves down one
	/// step per drop, so leftover damage carries over to later hits.
	/// </summary>
	private float _lastSeenHealth;

	private void Awake() {
		_health = GetComponent<Health>();
		_health.OnLifeRemoved += OnLifeRemoved;
		_health.OnLastLifeRemoved += OnLastLifeRemoved;

		_lastSeenHealth = _health.GetComputedMaxHealth();
	}

	private void OnDestroy() {
		if (_health) {
			_health.OnLifeRemoved -= OnLifeRemoved;
			_health.OnLastLifeRemoved -= OnLastLifeRemoved;
		}
	}

	private void DoDropIfNeeded() {
		float currentHealth = _health.CurrentHealth;
		float pcAmountOfHealth = _health.GetComputedMaxHealth() * _pcAmount;
		// With max 100 and _pcAmount 0.1, the step is 10. If health falls from 100 to 73, the loop
		// drops twice (27 > 10, then 17 > 10) and stops at 80, since 7 is not more than 10. Losing
		// exactly 10 gives no drop yet.
		while (_lastSeenHealth - currentHealth > pcAmountOfHealth) {
			_lastSeenHealth -= pcAmountOfHealth;
			DoDrop();
		}
	}

	private void DoDrop() {
		if (!_drops.Any()) {
			Debug.LogError("No drops prefabs");
			return;
		}
		float randomOrientation = Random.Range(0f, 360f);
		// Falls back to the enemy's own position when no navmesh point is found within _radius.
		Vector3? position = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(transform.position, _radius);
		position = position ?? transform.position;
		Transform roomTransform = Globals.Instance.GetRoomTransformAtPosition(position.Value);


		GameObject drop = GameObjectFactory.Instantiate(_drops.RandomElementByWeight(r => r.DropChance).Prefab, position.Value, Quaternion.Euler(0, randomOrientation, 0),roomTransform);
		// The drop grows from zero to full size over 0.25 s with a bounce ease.
		drop.transform.localScale = Vector3.zero;
		drop.transform.DOScale(Vector3.one, .25f).SetEase(Ease.OutBounce);
        if (_onDropSound) {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_onDropSound, transform.position);
        }
	}

	private void OnLastLifeRemoved(Health health, Component component) {
		DoDropIfNeeded();
	}

	private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args) {
		DoDropIfNeeded();
	}

	public void SetDrops(IEnumerable<DropInfo> dropInfos) {
		// Replaces the whole drop table, for example when drops are configured at spawn time.
		_drops = dropInfos.ToArray();
	}

	[Serializable]
	public class DropInfo {
		public GameObject Prefab;
		public float DropChance;
	}
}
