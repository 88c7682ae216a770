/*
 * Shows the crystal count from SavedInfo, counting the displayed number toward the saved value
 * instead of jumping to it. Each change event shakes the text, emits crystal particles and sets
 * the counting speed so the gap closes in about one second. Update then steps toward the target
 * using unscaled time.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CrystalsAmountUI : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;
    [SerializeField] private ParticlePrefabSpawnerUI _crystalParticles;
    [SerializeField] private float _speed = 10f;

    private float _currentDisplaidValue;

    private Tweener _shakeTweener;

    private void OnEnable()
    {
        SavedInfo.Instance.OnCrystalsCountChanged += OnCrystalCountChanged;
        SetValue(SavedInfo.Instance.Crystals);
    }

    private void SetValue(float value)
    {
        _currentDisplaidValue = value;
        _text.text = $"{Mathf.Round(_currentDisplaidValue)}<sprite=8 tint>";
    }

    private void OnDisable()
    {
        SavedInfo.Instance.OnCrystalsCountChanged -= OnCrystalCountChanged;
    }

    private void OnCrystalCountChanged(int count)
    {
        if(_shakeTweener != null && _shakeTweener.IsActive())
        {
            _shakeTweener.Complete();
        }
        _shakeTweener = _text.rectTransform.DOShakeAnchorPos(1.5f, 10f, 10, 90f, false, true, ShakeRandomnessMode.Harmonic);
        
        // The speed is the remaining gap per second. For example, showing 100 with a target of 150
        // gives 50 per second.
        _speed = SavedInfo.Instance.Crystals - _currentDisplaidValue;
        // Particle count is a tenth of the event value, capped at 20, so 150 gives 15 and 500
        // gives 20.
        _crystalParticles.Emit(transform, new ParticlePrefabSpawnerUI.OptionOverride() { Count = (int)Mathf.Min(Mathf.Abs(count / 10f), 20f) });
    }

    private void Update()
    {
        int target = SavedInfo.Instance.Crystals;
        if (target != _currentDisplaidValue)
        {
            float distance = target - _currentDisplaidValue;
            float deltaDistance = _speed * Time.unscaledDeltaTime;
            float next = _currentDisplaidValue + deltaDistance;
            float nextReamining = target - next;
            // Snaps to the target once it is within 1, or when the step would leave it farther
            // away than before, as with the wrong direction or a large overshoot.
            if(Mathf.Abs(nextReamining) <= 1f || Mathf.Abs(nextReamining) > Mathf.Abs(distance))
            {
                SetValue(target);
            }
            else
            {
                SetValue(next);
            }
        }
    }
}
