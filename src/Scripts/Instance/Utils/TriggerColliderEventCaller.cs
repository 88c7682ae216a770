/*
 * Re-raises Unity's trigger enter, exit and stay messages as C# events that carry the other
 * collider, so other scripts can react without their own MonoBehaviour on this object.
 */
using System;
using UnityEngine;
[DisallowMultipleComponent]
public class TriggerColliderEventCaller : MonoBehaviour
{
    public event EventHandler<Collider> OnEnter, OnExit, OnStay;

    private void OnTriggerEnter(Collider collider)
    {
        OnEnter?.Invoke(this, collider);
    }
    private void OnTriggerExit(Collider collider)
    {
        OnExit?.Invoke(this, collider);
    }
    private void OnTriggerStay(Collider collider)
    {
        OnStay?.Invoke(this, collider);
    }
}
