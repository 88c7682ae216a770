/*
 * While enabled, multiplies the shared time-scale modifier stack by _ratio, and removes that
 * multiplier again when disabled.
 */
using Modifiers;
using UnityEngine;

public class TimeModifier : MonoBehaviour
{
	[SerializeField]
	private float _ratio = 0.5f;

	private Modifier<float> _modifier;

	private void OnEnable()
	{
		// The stored handle is the only reference OnDisable uses to remove this multiplier.
		_modifier = Globals.Instance.TimeScaler.TimeModifiers.AddMultiply(_ratio);
	}

	private void OnDisable()
	{
		if (_modifier != null)
		{
			_modifier.RemoveFromStack();
			_modifier = null;
		}
	}
}
