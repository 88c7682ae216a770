/*
 * Spawns short-lived UI particles by copying a prefab under a given parent, each with a random
 * offset, direction, speed, scale, rotation and lifetime drawn from serialized min/max ranges.
 * Emit first resolves each numeric setting from an OptionOverride, falling back to the serialized
 * field, and then, for each particle that passes the spawn-chance roll, adds MoveToDirection, an
 * optional RotateArround and DestroyAfterXSeconds to the copy. Direction, start rotation and
 * angular speed cannot be overridden and always come from the serialized SN fields. The read-only
 * properties expose the settings so a caller such as the continuous emitter can plan prewarm
 * particles.
 */
using UnityEngine;

public class ParticlePrefabSpawnerUI : MonoBehaviour
{
    [SerializeField]
    private int _count = 1;
    public int Count => _count;
    [SerializeField]
    private float _durationMin = 1.5f;
    public float DurationMin => _durationMin;
    [SerializeField]
    private float _durationMax = 3f;
    public float DurationMax => _durationMax;
    [SerializeField]
    private float _scaleMin = 0.75f;
    public float ScaleMin => _scaleMin;
    [SerializeField]
    private float _scaleMax = 1.5f;
    public float ScaleMax => _scaleMax;
    [SerializeField]
    private float _speedMin = 100f;
    public float SpeedMin => _speedMin;
    [SerializeField]
    private float _speedMax = 100f;
    public float SpeedMax => _speedMax;
    [SerializeField]
    private GameObject _popImagePrefab;
    /// <summary>
    /// When this has no value, each particle gets its own direction from Random.insideUnitCircle
    /// instead of one shared direction.
    /// </summary>
    [SerializeField]
    private SN<Vector2> _direction;
    public Vector2? Direction => (Vector2?)_direction;
    [SerializeField]
    private Vector2 _minOffsetPosition = Vector2.zero;
    public Vector2 MinOffsetPosition => _minOffsetPosition;
    [SerializeField]
    private Vector2 _maxOffsetPosition = Vector2.zero;
    public Vector2 MaxOffsetPosition => _maxOffsetPosition;
    /// <summary>
    /// Start rotation is applied only when this min has a value; the max is then read as its pair.
    /// </summary>
    [SerializeField]
    private SN<float> _startRotationMin;
    public float? StartRotationMin => (float?)_startRotationMin;
    [SerializeField]
    private SN<float> _startRotationMax;
    public float? StartRotationMax => (float?)_startRotationMax;
    /// <summary>
    /// Rotation over time is added only when this min has a value, again paired with the max.
    /// </summary>
    [SerializeField]
    private SN<float> _angularSpeedMin;
    public float? AngularSpeedMin => (float?)_angularSpeedMin;
    [SerializeField]
    private SN<float> _angularSpeedMax;
    public float? AngularSpeedMax => (float?)_angularSpeedMax;
    /// <summary>
    /// A value of 1 or more spawns every particle; below 1, each particle is rolled on its own. For
    /// example, with count 10 and chance 0.3, about 3 particles appear on average.
    /// </summary>
    [SerializeField]
    private float _spawnChance = 1f;
    public float SpawnChance => _spawnChance;

    [SerializeField]
    private bool _useUnscaledTime;
    public bool UseUnscaledTime => _useUnscaledTime;

    /// <summary>
    /// A field left null keeps the serialized value, so default(OptionOverride) makes Emit use only
    /// the inspector settings.
    /// </summary>
    public struct OptionOverride
    {
        public int? Count;
        public float? DurationMin;
        public float? DurationMax;
        public float? ScaleMin;
        public float? ScaleMax;
        public float? SpeedMin;
        public float? SpeedMax;
        public Vector2? MinOffsetPosition;
        public Vector2? MaxOffsetPosition;
        public float? SpawnChance;
    }

    public void Emit(Transform parent, OptionOverride optionOverride = default(OptionOverride))
    {
        int count = optionOverride.Count ?? this._count;
        float durationMin = optionOverride.DurationMin ?? this._durationMin;
        float durationMax = optionOverride.DurationMax ?? this._durationMax;
        float scaleMin = optionOverride.ScaleMin ?? this._scaleMin;
        float scaleMax = optionOverride.ScaleMax ?? this._scaleMax;
        float speedMin = optionOverride.SpeedMin ?? this._speedMin;
        float speedMax = optionOverride.SpeedMax ?? this._speedMax;
        var minOffsetPosition = optionOverride.MinOffsetPosition ?? this._minOffsetPosition;
        var maxOffsetPosition = optionOverride.MaxOffsetPosition ?? this._maxOffsetPosition;
        float spawnChance = optionOverride.SpawnChance ?? this._spawnChance;

        // Checked before the prefab, so a zero count returns without the missing-prefab warning.
        if (count == 0)
            return;

        if (!this._popImagePrefab)
        {
            Debug.LogWarning("Particle image not specified");
            return;
        }

        for (int i = 0; i < count; i++)
        {
			// Short-circuits for chances of 1 or more, so no random value is drawn in that case.
			if (spawnChance >= 1f || Random.value <= spawnChance)
			{
                var particleImg = GameObjectFactory.Instantiate(_popImagePrefab, parent, GameObjectFactory.PositionType.Original);
                // Activates the copy so it shows even if the source prefab is stored inactive.
                particleImg.SetActive(true);
                // Each axis is drawn independently. For example, min (-10,0) and max (10,5) give x
                // in [-10,10] and y in [0,5]. The offset is added to the copy's anchored position,
                // not assigned over it.
                var offsetPos = new Vector2(Random.Range(minOffsetPosition.x, maxOffsetPosition.x), Random.Range(minOffsetPosition.y, maxOffsetPosition.y));
                particleImg.transform.ToRectTransform().anchoredPosition += offsetPos;
                var moveToDirection = particleImg.AddComponent<MoveToDirection>();
                moveToDirection.UseUnscaleTime = _useUnscaledTime;
                moveToDirection.Direction = this._direction.HasValue ? (Vector3)this._direction.Value : Random.insideUnitCircle.ToVector3WithZ0();
                moveToDirection.Speed = Random.Range(speedMin, speedMax);
                // Movement is applied in the parent's local space, matching the anchored-position
                // offset above.
                moveToDirection.UseLocalPosition = true;
                if (this._startRotationMin.HasValue)
                    particleImg.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(this._startRotationMin.Value, this._startRotationMax.Value));
                if (this._angularSpeedMin.HasValue)
                    particleImg.AddComponent<RotateArround>().Initialize(new Vector3(0f, 0f, 1f), Random.Range(this._angularSpeedMin.Value, this._angularSpeedMax.Value), _useUnscaledTime);
                // Lifetime is rolled per particle between durationMin and durationMax, in the same
                // time mode as the movement.
                particleImg.AddComponent<DestroyAfterXSeconds>().Initialize(Random.Range(durationMin, durationMax), _useUnscaledTime);
                particleImg.transform.localScale = Vector3.one * Random.Range(scaleMin, scaleMax);
                // Moves the particle to the start of the parent's child list, so it draws behind
                // the parent's other UI children.
                particleImg.transform.SetAsFirstSibling();
            }
		}
    }

    /// <summary>
    /// Changes the serialized count, which affects later Emit calls and the Count property that
    /// prewarm reads.
    /// </summary>
    public void SetCount(int count)
	{
        _count = count;
    }

    public void SetParticlePrefab(GameObject particlePrefab)
	{
        _popImagePrefab = particlePrefab;
    }
}
