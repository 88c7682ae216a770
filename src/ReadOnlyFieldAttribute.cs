/*
 * Marker property attribute that can be placed only on fields.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyFieldAttribute : PropertyAttribute { }
