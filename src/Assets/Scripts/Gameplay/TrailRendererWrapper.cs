/*
 * Links the sibling TrailRenderer's emitting flag to this component's enabled state, with each
 * direction switchable. It can also clear old points on enable and set one color for the trail.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailRendererWrapper : MonoBehaviour
{
	#region Serialize Fields

	[SerializeField]
	[Tooltip("To be able to have the trail emitting flag disabled")]
	private bool DisableOnAwake;
	[SerializeField]
	[Tooltip("If you want to enable the line renderer emitting when that component is enabled")]
	private bool _linkEnabled = true;
	[SerializeField]
	[Tooltip("If you want to disable the line renderer's emitting when that component is disable")]
	private bool _linkDisabled = true;
	[SerializeField]
	[Tooltip("If you don't want to have the trail to have points from previously enabled trail.")]
	private bool _clearOnEnable = true;

	#endregion

	#region private attribute

	private TrailRenderer _trailRenderer;
	/// <summary>
	/// Looked up lazily on first use and fetched again if the cached reference is destroyed, so the
	/// handlers can use it even before Awake has run.
	/// </summary>
	public TrailRenderer TrailRenderer
	{
		get
		{
			if (!_trailRenderer)
			{
				_trailRenderer = GetComponent<TrailRenderer>();
			}
			return _trailRenderer;
		}
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		// Leaves the component disabled from the start; emitting then follows later enables and
		// disables through the handlers below.
		if (DisableOnAwake)
		{
			enabled = false;
		}
	}

	private void OnEnable()
	{
		if (_linkEnabled)
		{
			TrailRenderer.emitting = true;
		}
		
		// Clears after emitting is switched on, so the trail restarts from the current position
		// rather than joining up with points from before the disable.
		if (_clearOnEnable)
		{
			TrailRenderer.Clear();
		}
	}
	private void OnDisable()
	{
		if (_linkDisabled)
		{
			TrailRenderer.emitting = false;
		}
	}
	public void SetColor(Color color)
	{
		// The same color at both ends gives a trail of one color.
		TrailRenderer.startColor = TrailRenderer.endColor = color;
	}

	#endregion
}
