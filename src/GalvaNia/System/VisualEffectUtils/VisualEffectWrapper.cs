/*
 * Wraps the VisualEffect on the same GameObject. Each setter, Play and Stop forwards to the effect
 * when it is available, then raises a matching event, so listeners hear of every call even when
 * the effect was not updated. The component reference is resolved lazily through CheckVFX, which
 * Awake calls once to fill it early.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

[RequireComponent(typeof(VisualEffect))]
public class VisualEffectWrapper : MonoBehaviour
{
    #region Events
    public event EventHandler<(string id, Vector4 value)> OnSetVector4;
    public event EventHandler<(string id, float value)> OnSetFloat;
    public event EventHandler<(string id, int value)> OnSetInt;
    public event EventHandler OnPlay, OnStop;
    #endregion

    #region Fields
    [SerializeField, ReadOnlyField] private VisualEffect _vfx;
    #endregion

    #region Properties
    public VisualEffect VisualEffect => _vfx;

    public int AliveParticleCount => _vfx.aliveParticleCount;
    #endregion

    void Awake()
    {
        CheckVFX();
    }

    /// <summary>
    /// When the field is unset, fetches the sibling VisualEffect, and logs an error naming this
    /// object if none is found.
    /// </summary>
    bool CheckVFX()
    {
        if (_vfx) return true;

        _vfx = GetComponent<VisualEffect>();
        if (_vfx == null) Debug.LogError("No VFX or VFX Lost ? (" + name + ")");
        return false;
    }

    public void SetFloat(string id, float value)
    {
        if (CheckVFX())
        {
            _vfx.SetFloat(id, value);
        }
        OnSetFloat?.Invoke(this, (id, value));
    }
    public void SetInt(string id, int value)
    {
        if (CheckVFX())
        {
            _vfx.SetInt(id, value);
        }
        OnSetInt?.Invoke(this, (id, value));
    }
    public void SetColor(string id, Vector4 color) => SetVector4(id, color);
    public void SetVector4(string id, Vector4 value)
    {
        // Unlike SetFloat and SetInt, the value is written only when the effect exposes a Vector4
        // property with this id. SetColor also goes through here.
        if (CheckVFX() && _vfx.HasVector4(id))
        {
            _vfx.SetVector4(id, value);
        }
        OnSetVector4?.Invoke(this, (id, value));
    }

    /// <summary>
    /// Get the Vector4 value associated with the specified id from the visual effect
    /// </summary>
    /// <param name="id"></param>
    /// <returns>Vector4.zero if CheckVFX fails</returns>
    public Vector4 GetVector4(string id)
    {
        return CheckVFX() ? _vfx.GetVector4(id) : Vector4.zero;
    }

    public void SetSkinnedMesh(string id, SkinnedMeshRenderer skinnedMeshRenderer)
    {
        if (CheckVFX()) _vfx.SetSkinnedMeshRenderer(id, skinnedMeshRenderer);
    }

    public void Play()
    {
        if (CheckVFX()) _vfx.Play();
        OnPlay?.Invoke(this, EventArgs.Empty);
    }
    public void Stop()
    {
        if (CheckVFX()) _vfx.Stop();
        OnStop?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Reads the effect directly without CheckVFX, so _vfx must already be assigned.
    /// </summary>
    public string GetDebugString()
    {
        return $"VFX WRAPPER DEBUG STRING\r\n" +
            $"name: {_vfx.name}\r\n" +
            $"initial event name: {_vfx.initialEventName}\r\n" +
            $"particle count: {_vfx.aliveParticleCount}\r\n" +
            $"culled out ? {_vfx.culled}\r\n" +
            $"enabled ? {_vfx.enabled}\r\n";
    }
}
