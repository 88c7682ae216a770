/*
 * Walks the object around a looping list of points on the ground plane, each with its own speed,
 * facing the point it heads for. On reaching a point within 0.1 units it fires that point's
 * optional animation trigger, waits its pause time, then moves on to the next point, wrapping from
 * the last back to the first. The path needs at least one point.
 */
using UnityEngine;

public class RobotsFollowPath : MonoBehaviour
{
	[SerializeField]
    private PathPoint[] _path = new PathPoint[0];
	[SerializeField]
    private string _animationName = "Walk";

	private int _currentPathIndex;  
	private float _pauseTime;

	private void Start()
	{
		GetComponent<Animator>().SetBool(_animationName, true);
	}

	private void Update()
	{
		// The pause counter counts down every frame and may go negative; movement resumes as soon
		// as it is no longer positive.
		_pauseTime -= Time.deltaTime;
		if (_pauseTime > 0)
		{
			return;
		}
		GetComponent<Animator>().SetBool("Walk", true);

		PathPoint destination = _path[_currentPathIndex];
		Vector3 targetPosition = destination.Position;

		// Moves only in the horizontal plane at a constant speed; at speed 2 and 60 frames per
		// second a step is about 0.033, well inside the 0.1 arrival radius.
		transform.position += (transform.GetVectorToOtherWithSameY(targetPosition).normalized * destination.Speed * Time.deltaTime);
		transform.LookAt(targetPosition);

		if (transform.GetDistanceWithSameY(targetPosition) <= 0.1f)
		{
			if (!string.IsNullOrEmpty(destination.Animation))
			{
				GetComponent<Animator>().SetTrigger(destination.Animation);
			}
			_pauseTime = destination.PauseTime;
			// A point with no pause keeps the walk animation running straight on to the next
			// point.
			if (_pauseTime > 0)
			{
				GetComponent<Animator>().SetBool("Walk", false);
			}
			_currentPathIndex = (_currentPathIndex + 1) % _path.Length; 
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green.CloneWithAlpha(0.75f);
		foreach (PathPoint p in _path)
		{
			Gizmos.DrawCube(p.Position, Vector3.one * 0.5f);
		}
	}

	[System.Serializable]
	private struct PathPoint
    {
		public Vector3 Position;
		public float Speed;
		public string Animation;
		public float PauseTime;
    }
}
