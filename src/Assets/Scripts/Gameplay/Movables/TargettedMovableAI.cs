/*
 * Estimates where this object is heading and offers that point as a target for pursuers. Update
 * samples the Movable's velocity every _takeTime seconds, averages the samples from the last
 * _keepTime seconds on the ground plane, and then walks a vector forward along that average until
 * it leaves the NavMesh. GetPredictedFrontPositionFor reads the resulting _maximumToFrontVector,
 * so its answer is only as fresh as the last Update.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class TargettedMovableAI : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The time between two velocity take.")]
	private float _takeTime = 0.1f;
	[SerializeField]
	[Tooltip("The time you want to keep a velocity.")]
	private float _keepTime = 1f;

	[SerializeField]
	private Movable _movable;

	public Vector3 AverageVelocity => _averageVelocity;

	private float _timeSinceLastTake;
	[SerializeField]
	[ReadOnlyField]
	private Vector3 _averageVelocity;

	private Vector3 _maximumToFrontVector;

	/// <summary>
	/// Samples in the order they were taken, so the oldest is always at the front for pruning.
	/// </summary>
	private Queue<VelocityEntry> _lastVelocities;

	class VelocityEntry
	{
		public Vector3 Velocity;
		public float Time;

		public VelocityEntry(Vector3 velocity)
		{
			Velocity = velocity;
			// Stamps the sample with scaled game time, which the pruning in Update compares
			// against.
			Time = UnityEngine.Time.time;
		}
	}

	private void Awake()
	{
		_lastVelocities = new Queue<VelocityEntry>();
		_averageVelocity = Vector3.zero;
		_timeSinceLastTake = 0f;
	}

	private void Update()
	{
		_timeSinceLastTake += Time.deltaTime;

		if (_timeSinceLastTake >= _takeTime)
		{
			_timeSinceLastTake = 0f;
			// Drops samples older than _keepTime before adding the new one; with the defaults 0.1
			// and 1 about ten samples stay in the window.
			while (_lastVelocities.Any() && _lastVelocities.Peek().Time < Time.time - _keepTime)
			{
				_lastVelocities.Dequeue();
			}

			// Enqueued just before the division, so Count is at least 1 and the average never
			// divides by zero.
			_lastVelocities.Enqueue(new VelocityEntry(_movable.GetVelocity()));
			_averageVelocity = Vector3.zero;
			foreach (Vector3 v in _lastVelocities.Select((v) => v.Velocity))
			{
				_averageVelocity += v;
			}
			// The vertical part is removed before dividing, so the average and the forward vector
			// stay horizontal.
			_averageVelocity = _averageVelocity.WithY(0);
			_averageVelocity /= _lastVelocities.Count();
		}

		// Below 0.01 units per second the object counts as standing still and no lead is
		// predicted.
		if (_averageVelocity.magnitude <= 0.01f)
		{
			_maximumToFrontVector = Vector3.zero;
		}
		else
		{
			_maximumToFrontVector = Vector3.zero;
			// Walks in 0.1-unit steps up to the distance covered in one second at the average
			// speed; at 2.35 units per second that is 24 steps, ending at 2.4, since the loop
			// checks before stepping. A step whose ground point has no NavMesh within 0.1 ends the
			// walk early, so the prediction never points off walkable ground.
			Vector3 stepToMake = _averageVelocity.normalized * 0.1f;
			float maximumMagnitude = _averageVelocity.magnitude * 1f;
			while (_maximumToFrontVector.magnitude < maximumMagnitude)
			{
				Vector3 newMaximumVector = _maximumToFrontVector + stepToMake;
				if (NavMesh.SamplePosition((transform.position + newMaximumVector).WithY(0), out _, 0.1f, NavMesh.AllAreas) == false) break;
				_maximumToFrontVector = newMaximumVector;
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position.WithY(0.5f), transform.position + _maximumToFrontVector);
	}

	/// <summary>
	/// Returns the forward-offset position only when the requester is roughly behind this object:
	/// the dot product of the direction to this object and the forward vector must exceed 0.33,
	/// about 71 degrees or less. Otherwise, or when the forward vector is zero, the current
	/// position is returned.
	/// </summary>
	public Vector3 GetPredictedFrontPositionFor(GameObject wantToGoToMeGO)
	{
		Vector3 mePos = transform.position;
		Vector3 wantToGoToMeGOVectorToMe = wantToGoToMeGO.transform.GetVectorToOtherWithSameY(mePos);
		float minRatio = 1f;
		float maxRatio = 4f;
		float ratio = Mathf.Lerp(minRatio, maxRatio, wantToGoToMeGOVectorToMe.magnitude);
		ratio = Mathf.Clamp(ratio, 0f, 1f);
		Vector3 vectorToAdd = _maximumToFrontVector * ratio;
		if (Vector3.Dot(wantToGoToMeGOVectorToMe.normalized, vectorToAdd.normalized) > 0.33f)
		{
			return transform.position + vectorToAdd;
		}
		return transform.position;
	}
}
