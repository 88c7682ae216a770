/*
 * Copies colors or materials from the nearest ColorInfo on this object or its parents onto a
 * target MeshRenderer or Light, either in Awake or in Start. For a renderer, Normal and Emitive
 * change the color on the renderer's own material instance. The Take…Material kinds swap in a
 * material from ColorInfo, as the shared material or as an instance. On destroy, an instanced
 * material is destroyed. For a Light, only Normal and Emitive change anything; the two material
 * kinds that need a renderer log a warning. Any other target type logs an error.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TakeColorInfoColor : MonoBehaviour
{
    [SerializeField] Component _target = null;

    enum ColorType
    {
        Normal,
        Emitive,
        TakeTransparentMaterial,
        TakeLightenMaterial,
        TakeNormalMaterial
    }

    [SerializeField] ColorType _colorType;
    /// <summary>
    /// With Manual, neither Awake nor Start applies the colors.
    /// </summary>
    [SerializeField] When _takeAt = When.Start;
    [SerializeField] bool _useShareMaterial = true;

    private void Awake()
    {
        if(_takeAt == When.Awake)
        {
            TakeColorInfo();
        }
    }

    private void Start()
    {
        if(_takeAt == When.Start)
        {
            TakeColorInfo();
        }
    }

    private void OnDestroy()
    {
        // Destroys the renderer's own material when one was created, either by a color change or
        // by a non-shared swap, so it is not left orphaned.
        if (_target is MeshRenderer meshRenderer)
        {
            if( !_useShareMaterial || (_colorType==ColorType.Normal || _colorType == ColorType.Emitive))
            {
                Destroy(meshRenderer.material);
            }
        }
    }

    void TakeColorInfo()
    {
        var colorInfo = GetComponentInParent<ColorInfo>();
        if(_target is MeshRenderer meshRenderer)
        {
            switch(_colorType)
            {
                case ColorType.Normal:
                    // Reading .material gives this renderer its own copy of the material, so other
                    // renderers using the shared one keep their color.
                    meshRenderer.material.SetColor(colorInfo.MainColor);
                    break;
                case ColorType.Emitive:
                    meshRenderer.material.SetEmissionColor(colorInfo.EmitiveColor);
                    break;
                case ColorType.TakeTransparentMaterial:
                    // Assigning sharedMaterial avoids making a per-renderer copy. Assigning
                    // .material makes one.
                    if (_useShareMaterial)
                        meshRenderer.sharedMaterial = colorInfo.TransparentMaterial;
                    else
                        meshRenderer.material = colorInfo.TransparentMaterial;
                    break;
                case ColorType.TakeLightenMaterial:
                    if (_useShareMaterial)
                        meshRenderer.sharedMaterial = colorInfo.LightenMaterial;
                    else
                        meshRenderer.material = colorInfo.LightenMaterial;
                    break;
                case ColorType.TakeNormalMaterial:
                    if (_useShareMaterial)
                        meshRenderer.sharedMaterial = colorInfo.NormalMaterial;
                    else
                        meshRenderer.material = colorInfo.NormalMaterial;
                    break;
            }
        }
        else if (_target is Light light)
        {
            switch(_colorType)
            {
                case ColorType.Normal:
                    light.color = colorInfo.MainColor;
                    break;
                case ColorType.Emitive:
                    light.color = colorInfo.EmitiveColor;
                    break;
                case ColorType.TakeTransparentMaterial:
                case ColorType.TakeLightenMaterial:
                    Debug.LogWarning($"Can't use {_colorType} with light");
                    break;
            }
        }
        else
        {
            Debug.LogError($"[{nameof(TakeColorInfo)}] Component {_target} ({_target.GetType()}) is not handled");
        }
    }

    enum When
    {
        Awake, Start, Manual
    }
}
