/*
 * Writes Time.unscaledTime into the material's _UnscaledTime shader property every frame, so the
 * shader keeps animating while the time scale is paused. When this component is disabled or
 * destroyed, the property is set back to 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetShaderUnscaleTime : MonoBehaviour
{
    [SerializeField] private Renderer _renderer;
    [SerializeField] private Image _image;

    private Material _material;

    private Material UpdateMaterial()
    {
        // The material is looked up again on each call, with the renderer taking priority over the
        // image. If it differs from the last one, the old material is reset to 0 before it is
        // replaced.
        Material material = null;
        if(_renderer)
        {
            material = _renderer.material;
        }
        else if(_image)
        {
            material = _image.material;
        }
        if(_material != material && _material)
        {
            _material.SetFloat("_UnscaledTime", 0f);
        }
        _material = material;
        return _material;
    }
    private void Update()
    {
        UpdateMaterial();
        if(!_material)
        {
            throw new Exception("Material not found: No renderer or image");
        }
        _material.SetFloat("_UnscaledTime", Time.unscaledTime);
    }

    private void ResetValue()
    {
        UpdateMaterial();
        if (_material)
        {
            _material.SetFloat("_UnscaledTime", 0);
        }
    }
    private void OnDestroy()
    {
        ResetValue();
    }

    private void OnDisable()
    {
        ResetValue();
    }
}
