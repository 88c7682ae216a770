/*
 * Fills this object with random child props. Generate clears earlier children and may skip
 * entirely by chance. It then instantiates a random number of random prefabs at random points in a
 * box, each with a random, optionally snapped yaw and a random scale. The random source is either
 * passed in, as by the editor button, or the shared Globals.AllRandom.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

public class SpawnRandomProps : MonoBehaviour
{
    [SerializeField, Tooltip("If Random <, will do nothing")] private float _chanceToDoNothing;
    [SerializeField] private bool _generateAtAwake;

    [Header("Count")]
    [SerializeField] private int _countMin = 1;
    [SerializeField] private int _countMax = 1;

    [Header("Angles")]
    [SerializeField] private float _angleMin;
    [SerializeField] private float _angleMax;
    [SerializeField, Tooltip("For example: 45f if you want your prefab to look on a cardinal direction.")] private float _angleStep;

    [Header("Scale")]
    [SerializeField] private float _scaleMin = 1f;
    [SerializeField] private float _scaleMax = 1f;

    [Header("Position")]
    [SerializeField] private Bounds _randomInBound;
    [SerializeField] private GameObject[] _prefabs;

    public bool GenerateAtAwake => _generateAtAwake;

    /// <summary>
    /// Shared by all instances; each editor Generate press takes the next value, so repeated
    /// presses give different layouts.
    /// </summary>
    private static int seed;

    private void Awake()
    {
        if (_generateAtAwake)
        {
            Generate();
        }
    }

    [Button("Generate")]
    void EditorGenerate()
    {
        Generate(RandomUtils.GetRandom(seed++).Item1);
    }

    public Bounds GetTransformedPositionBoundsLimitation()
    {
        // The box centre goes through TransformPoint, while its size is only rotated by
        // TransformDirection.
        return new Bounds(transform.TransformPoint(_randomInBound.center), transform.TransformDirection(_randomInBound.size));
    }

    public void Generate(System.Random random = null)
    {
        Clear();

        random = random ?? Globals.Instance.AllRandom;

        // NextDouble lies in [0, 1), so a chance of 0.3 skips about three times in ten; Clear has
        // already run, so a skip leaves no props.
        if (random.NextDouble() <= _chanceToDoNothing)
        {
            return;
        }

        // Next's upper bound is exclusive, hence the +1: min 1 and max 3 give 1, 2 or 3.
        int count = random.Next(_countMin, _countMax + 1);
        Bounds boundPosition = GetTransformedPositionBoundsLimitation();
        
        for (int i = 0; i < count; i++)
        {
            GameObject prefab = _prefabs.TakeOneRandom(random);

            // Position
            Vector3 posParent = new Vector3(random.NextFloat(boundPosition.min.x, boundPosition.max.x), random.NextFloat(boundPosition.min.y, boundPosition.max.y), random.NextFloat(boundPosition.min.z, boundPosition.max.z));
            // The prefab's own y position is added on top, keeping its authored height.
            posParent += Vector3.up * prefab.transform.position.y;

            float rotAngle = random.NextFloat(_angleMin, _angleMax);
            if (_angleStep > 0)
            {
                // Snaps to the nearest step: with a step of 90, 130° gives round(1.44) × 90 = 90°.
                rotAngle = Mathf.Round(rotAngle / _angleStep) * _angleStep;
            }

            // Rotation
            Quaternion quaternion = transform.rotation * prefab.transform.rotation * Quaternion.Euler(0f, rotAngle, 0f);

            // The rotation combines this object's rotation, the prefab's rotation and the yaw; one
            // random factor scales all axes of the prefab's local scale.
            GameObject generatedProp = GameObjectFactory.Instantiate(prefab, posParent, quaternion, transform);
            generatedProp.transform.localScale *= random.NextFloat(_scaleMin, _scaleMax);
        }
    }

    [Button]
    public void Clear()
    {
        transform.DestroyAllChildren(false);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue.CloneWithAlpha(0.5f);
        // A box with zero height is drawn 0.1 units higher.
        float y = _randomInBound.size.y == 0 ? 0.1f : 0;
        Bounds trBoundPosition = GetTransformedPositionBoundsLimitation();
        Gizmos.DrawCube(trBoundPosition.center + Vector3.up * y, trBoundPosition.size);
    }
}
