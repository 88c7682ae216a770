/*
 * Draws a beam from a point offset from this object along its forward axis, ending at the first
 * collider hit within range or at full range. An optional point light is kept just short of that
 * end point. Start caches the beam's first material and width and takes its color from a ColorInfo
 * found from the parent upward. It also subscribes to the width modifier stack so the width is
 * recomputed whenever the stack changes. Update recasts every frame while enabled, and
 * SetColorToTake only works once SetColor has stored color data.
 */
using UnityEngine;

public class RayIndicator : MonoBehaviour
{
    [SerializeField] private bool _enabled = true;
    [SerializeField] private Vector3 _offset = Vector3.zero;
    [SerializeField] private float _range = 10f;
    /// <summary>
    /// A value of -1 has every bit set, so by default the raycast tests all layers.
    /// </summary>
    [SerializeField, LayersMaskProperty] private int _layerMask = -1;
    [SerializeField, Tooltip("If you want the color to became transparent with the distance")] private bool _alphaFalloff = true;
    [SerializeField] private bool _changeColorWithColorInfo = true;
    [SerializeField] private ColorToTake _colorToTake = ColorToTake.MainColor;
    public enum ColorToTake
    {
        None,
        MainColor,
        MainTransparent50,
        MainTransparent25,
        MainTransparent10,
        NormalMaterial,
        LightenMaterial,
        PowerFullLightenMaterial,
        TransparentMaterial,
    }
    [SerializeField] private LineRenderer _beam;
    [SerializeField] private Light _pointLight;
    public Modifiers.ModifierStack<float> WidthMultiplierModifierStack = new Modifiers.ModifierStack<float>();
    /// <summary>
    /// Set only on a hit; a miss leaves the previous object here, so it can be stale.
    /// </summary>
    [ReadOnlyField, SerializeField] private GameObject _lastHit;
    private ColorInfoData _colorInfoData;
    /// <summary>
    /// The inspector width captured in Start, used as the base value the modifier stack works on.
    /// </summary>
    private float _beamDefaultMultiplier;
    /// <summary>
    /// Used by the color-based and None cases of SetColor and by ResetMaterial.
    /// </summary>
    private Material _initialMaterial;

    public bool Enabled => _enabled;

    public ColorToTake GetColorToTake()
    {
        return _colorToTake;
    }

    void Start()
    {
        // Must be cached before SetColor runs, because several SetColor cases fall back to this
        // material.
        _initialMaterial = _beam.material;
        SetEnabled(_enabled);
        if (_changeColorWithColorInfo)
        {
            // The search starts at the parent, so a ColorInfo on this object itself is never used.
            ColorInfo colorInfo = transform.parent.GetComponentInParent<ColorInfo>();
            if (colorInfo != null)
            {
                SetColor(colorInfo.Data);
                if (_pointLight) _pointLight.color = colorInfo.MainColor;
            }
        }

        // Read before any modifier is applied, so modifiers always act on the original width
        // rather than a modified one.
        _beamDefaultMultiplier = _beam.widthMultiplier;
        UpdateRayWitdthWithModifier();

        WidthMultiplierModifierStack.OnStackChanged += (_, __) =>
        {
            UpdateRayWitdthWithModifier();
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (!_enabled)
        {
            return;
        }

        CheckLaser();
    }

    private void CheckLaser()
    {
        Vector3 origin = GetOrigin();
        Vector3 hitPoint;

        Vector3 direction = this.transform.forward;
        // Because of QueryTriggerInteraction.Collide, trigger colliders also stop the beam.
        if (Physics.Raycast(origin, direction, out RaycastHit hitInfo, _range, _layerMask, QueryTriggerInteraction.Collide))
        {
            hitPoint = hitInfo.point;
            _lastHit = hitInfo.collider.gameObject;
        }
        else
        {
            // With nothing hit, the beam runs its full length, e.g. origin (0,1,0), forward
            // (0,0,1), range 10 gives an end of (0,1,10).
            hitPoint = origin + (direction * _range);
        }

        _beam.SetPosition(0, origin);
        _beam.SetPosition(1, hitPoint);
        // Pulled back 0.1 units along the ray so the light sits in front of the hit surface, not
        // inside it.
        if (_pointLight) _pointLight.transform.position = hitPoint - direction * 0.1f;
    }

    public void SetEnabled(bool e)
    {
        _enabled = e;
        // The renderer and light are toggled too, so disabling hides the beam at once; Update then
        // stops moving it.
        _beam.enabled = e;
        if (_pointLight) _pointLight.enabled = e;
    }

    private void SetRayColor(Color color)
    {
        Gradient gradient = new Gradient();

        GradientAlphaKey[] alphaKeys;
        // Alpha is full at the start, a quarter at mid-length and zero from 75% onward, e.g. a
        // color alpha of 0.5 gives 0.5, 0.125 and 0.
        if (_alphaFalloff)
        {
            alphaKeys = new GradientAlphaKey[] {
               new GradientAlphaKey(color.a * 0f, 0.75f),
               new GradientAlphaKey(color.a * 0.25f, 0.5f),
               new GradientAlphaKey(color.a * 1f, 0f)
            };
        }
        else
        {
            alphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey(color.a, 0f)
            };
        }

        // Both color keys are the same, so only alpha varies along the beam.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) },
            alphaKeys
        );
        _beam.colorGradient = gradient;
    }

    public void SetColor(ColorInfoData colorData)
    {
        _colorInfoData = colorData;

        Color colorToUse;
        Material materialToUse;

        // Color cases keep the first material and tint through the gradient, while material cases
        // use white so the chosen material shows untinted.
        switch (_colorToTake)
        {
            case ColorToTake.MainColor:
                colorToUse = colorData.MainColor.Darken(0.25f);
                materialToUse = _initialMaterial;
                break;
            case ColorToTake.MainTransparent50:
                colorToUse = colorData.MainColor.CloneWithAlpha(0.5f);
                materialToUse = _initialMaterial;
                break;
            case ColorToTake.MainTransparent25:
                colorToUse = colorData.MainColor.CloneWithAlpha(0.25f);
                materialToUse = _initialMaterial;
                break;
            case ColorToTake.MainTransparent10:
                colorToUse = colorData.MainColor.CloneWithAlpha(0.1f);
                materialToUse = _initialMaterial;
                break;
            case ColorToTake.TransparentMaterial:
                colorToUse = Color.white;
                materialToUse = colorData.TransparentMaterial;
                break;
            case ColorToTake.NormalMaterial:
                colorToUse = Color.white;
                materialToUse = colorData.NormalMaterial;
                break;
            case ColorToTake.LightenMaterial:
                colorToUse = Color.white;
                materialToUse = colorData.LightenMaterial;
                break;
            case ColorToTake.PowerFullLightenMaterial:
                colorToUse = Color.white;
                materialToUse = colorData.PowerFullLightenMaterial;
                break;
            case ColorToTake.None:
                colorToUse = Color.white;
                materialToUse = _initialMaterial;
                break;
            default:
                throw new NotImplementedEnumException(_colorToTake);
        }

        SetRayColor(colorToUse);
        SetMaterial(materialToUse);
    }

    public void SetColorToTake(ColorToTake colorToTake)
    {
        // SetColor is what stores this data; without it there is nothing to reapply the new choice
        // to.
        if (_colorInfoData == null)
        {
            Debug.LogError("Need to have a colorinfo set");
            return;
        }

        this._colorToTake = colorToTake;
        this.SetColor(_colorInfoData);
    }

    public void SetRange(float range)
    {
        // Only read by the raycast, so the change shows from the next Update.
        this._range = range;
    }

    private void UpdateRayWitdthWithModifier()
    {
        // Recomputes from the stored default each time, so modifiers never compound on an already
        // modified width.
        _beam.widthMultiplier = WidthMultiplierModifierStack.Compute(_beamDefaultMultiplier, true);
    }

    public void SetMaterial(Material material)
    {
        _beam.sharedMaterial = material;
    }

    public void ResetMaterial()
    {
        _beam.sharedMaterial = _initialMaterial;
    }

    private Vector3 GetOrigin()
    {
        // The offset is added in world axes and is not rotated with the object; only the scale is
        // combined in.
        return this.transform.position + _offset.MultiplyVectors(this.transform.lossyScale);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green.CloneWithAlpha(0.5f);
        // Two spheres of different size mark the beam origin in the scene view.
        Gizmos.DrawSphere(GetOrigin(), 0.01f);
        Gizmos.DrawSphere(GetOrigin(), 0.05f);
    }
}
