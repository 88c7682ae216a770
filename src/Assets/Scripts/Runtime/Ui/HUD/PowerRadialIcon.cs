/*
 * Draws one power's HUD icon: its sprite, a usage count and a radial image. When the power can be
 * applied, the image is full and tinted with the owner's main colour. Otherwise it is white, and
 * with no uses left it fills by cooldown ratio. Power events trigger short DOTween effects: a
 * bounce up when uses are gained, a scale back to 1 when the last use is spent, and a shake when
 * an apply is refused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PowerRadialIcon : MonoBehaviour
{
    [SerializeField]
    private Power _power;

    [SerializeField]
    private Image _powerIconImage;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private TMP_Text _usageCountText;

    /// <summary>
    /// Holds one effect at a time. Each new effect first completes the previous one, so the image
    /// snaps to that effect's end state before the next starts.
    /// </summary>
    private Tween _imageEffect;
    private Color? _mainColor;

    private void Awake()
    {
        _powerIconImage.sprite = _power.Icon;
        UpdateUsageCountDisplay();

        _power.OnUsageCountChanged += OnUsageCountChanged;

        _power.OnApplyCallRefused += OnApplyCallRefused;
    }

    private void OnDisable()
    {
        if(_imageEffect != null && _imageEffect.IsActive())
        {
            _imageEffect?.Complete();
            _imageEffect?.Kill();
            _imageEffect = null;
        }
    }

    private void UpdateUsageCountDisplay()
    {
        var usageCount = _power.GetUsageCount();
        // Counts of 0 or 1 show no number; a count of 3 shows "3".
        _usageCountText.text = usageCount <= 1 ? "" : usageCount.ToString();
    }

    private void OnUsageCountChanged(Power power, int delta)
    {
        CompleteCurrentImageEffect();
        if (delta > 0)
        {
            _imageEffect = _image.transform.DOScale(1.5f, 0.5f).SetEase(Ease.OutBounce);
        }
        else if(delta < 0 && _power.GetUsageCount() == 0)
        {
            _imageEffect = _image.transform.DOScale(1f, 0.5f).SetEase(Ease.Linear);
        }

        UpdateUsageCountDisplay();
    }

    private void OnApplyCallRefused(object sender, System.EventArgs e)
    {
        CompleteCurrentImageEffect();
        _imageEffect = _image.transform.DOShakePosition(0.5f, 0.4f, 30);
    }

    private void CompleteCurrentImageEffect()
    {
        _imageEffect?.Complete();
    }

    private Color GetMainColor()
    {
        // The colour is cached only when found. While the parent has no colour info, white is
        // returned and the lookup repeats on the next frame.
        if (!_mainColor.HasValue)
        {
            if (_power.Parent && _power.Parent.TryGetComponent<IHaveColorInfo>(out var colorInfo))
            {
                _mainColor = colorInfo.GetColorInfoData().MainColor;
                return _mainColor.Value;
            }
            return Color.white;
        }
        return _mainColor.Value;
    }

    private void Update()
    {
        if (_power.CanBeApply())
        {
            _image.color = GetMainColor();
            _image.fillAmount = 1;
        }
        else
        {
            _image.color = Color.white;
            _image.fillAmount = _power.GetUsageCount() == 0 ? _power.GetCooldownRatio() : 1;
        }
    }
}
