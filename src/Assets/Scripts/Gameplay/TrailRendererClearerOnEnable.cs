/*
 * Clears the sibling trail's points each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailRendererClearerOnEnable : MonoBehaviour
{
	#region MonoBehaviour

	private void OnEnable()
	{
		GetComponent<TrailRenderer>().Clear();
	}

	#endregion
}
