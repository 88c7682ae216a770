/*
 * Owns the stack of time-scale modifiers and sets Time.timeScale from it whenever the stack
 * changes.
 */
using Modifiers;
using System;
using UnityEngine;

public class TimeScaler : MonoBehaviour
{
	public ModifierStack<float> TimeModifiers;
	public Action<float> OnTimeScaleChange;

	private void Awake()
	{
		TimeModifiers = new ModifierStack<float>();
		TimeModifiers.OnStackChanged += OnStackChanged;
	}

	private void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	private void OnStackChanged(ModifierStack<float> a, ModifierStack<float>.OnStackChangedEventArgs _)
	{
		// Recomputes from a base of 1 on every change, then tells listeners the new scale;
		// OnDestroy puts the scale back to 1.
		Time.timeScale = TimeModifiers.Compute(1f, true);
		OnTimeScaleChange?.Invoke(Time.timeScale);
	}
}
