/*
 * Drives a visual effect that is tinted and bound to a character mesh. On Start it copies
 * PowerFullEmitiveColor from a parent ColorInfo into the effect's Color, points its TargetMesh at
 * the first SkinnedMeshRenderer under the parent model owner, then plays it. With _playOnEnable
 * set, enabling and disabling the object also plays and stops the effect.
 */
using UnityEngine;

public class UltimateLightning : MonoBehaviour
{
    [SerializeField]
    private bool _playOnEnable = true;

    [SerializeField]
    private VisualEffectWrapper _visualEffect;

    private void Start()
    {
        var colorInfo = GetComponentInParent<ColorInfo>();

        if (colorInfo)
        {
            _visualEffect.SetVector4("Color", colorInfo.PowerFullEmitiveColor);
        }

        var haveModel = GameObjectUtils.GetComponentOrInterfaceInParent<IHaveModel>(gameObject);
        if (haveModel != null)
        {
            SetTargetMesh((haveModel as MonoBehaviour)!.GetComponentInChildren<SkinnedMeshRenderer>());
        }

        // Plays even when _playOnEnable is false, so the effect starts at Start in both cases.
        // Because OnEnable runs before Start, a first activation with _playOnEnable set calls Play
        // twice.
        _visualEffect.Play();
    }

    private void OnEnable()
    {
        if (_playOnEnable)
        {
            Play();
        }
    }

    private void OnDisable()
    {
        if (_playOnEnable)
        {
            Stop();
        }
    }

    public void Play()
    {
        _visualEffect.Play();
    }

    public void Stop()
    {
        _visualEffect.Stop();
    }

    public void SetTargetMesh(SkinnedMeshRenderer skinnedMeshRenderer)
    {
        _visualEffect.SetSkinnedMesh("TargetMesh", skinnedMeshRenderer);
    }
}
