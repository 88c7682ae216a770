/*
 * Drives one hero model in the selection scene. It lights the hero in the player's colour, or in
 * black with darkened materials when SavedInfo says the hero is locked. It toggles the light's
 * brightness and an animator bool for the selected state. It also exposes the model's animator,
 * skin and sound player for the selection flow.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

public class HeroSelectableModel : MonoBehaviour
{
    [SerializeField]
    private Light _light;
    [SerializeField]
    private GameObject _model;
    [SerializeField]
    private string _animationSelectedParameter = "Selected";
    [SerializeField]
    private HeroModifiableSkin _heroModifiableSkin;
    [SerializeField]
    private AudioClip _cantSelectSound;
    public GameObject Model { get { return _model; } }
    public HeroModifiableSkin HeroModifiableSkin { get { return _heroModifiableSkin; } }
    public HeroInfo HeroInfo { get; private set; }
    public bool IsSelectable { get; private set; }
    /// <summary>
    /// Initialize has to run before IsSelectable or HeroInfo are read. It always ends unselected,
    /// with a dim light and the animator bool set to false.
    /// </summary>
    public void Initialize(int playerId, int heroIndex)
    {
        IsSelectable = SavedInfo.Instance.IsHeroUnlock(heroIndex);
        Color playerColor = Globals.Instance.GetColorDataForPlayer(playerId).MainColor;
        _light.color = IsSelectable ? playerColor : Color.black;
        HeroInfo = GetComponent<HeroInfoDetentor>().HeroInfo;
        _model.GetComponentInChildren<RangeWeapon>().SetActive();

        if (!IsSelectable)
        {
            var renderer = _model.GetComponentsInChildren<Renderer>();
            foreach (var r in renderer)
            {
                // Renderer.materials returns this renderer's own material instances, so darkening
                // a locked hero does not change shared assets used by other models.
                foreach (var material in r.materials)
                {
                    material.SetColor(Color.black.Lighten(0.1f));
                }
            }
        }
        else
        {
            var prefab = Globals.Instance.HeroPrefabs[HeroInfo.Index];
            var startAmelioration = prefab.GetComponent<HeroStartAmeliorations>();
        }
        SetSelected(false);
    }

    private void OnDestroy()
    {
    }

    public Animator GetAnimator()
    {
        return _model.GetComponent<Animator>();
    }

    public void PlayCantSelect()
    {
        GlobalSounds.Instance.UISounds.PlayImportantSound(_cantSelectSound);
    }

    public void SetSelected(bool selected)
    {
        // Intensity 1 when selected and 0.1 otherwise, so the unselected model stays faintly
        // visible. Locked heroes get a black light either way.
        if (selected)
        {
            _light.intensity = 1;
        }
        else
        {
            _light.intensity = 0.1f;
        }

        GetAnimator().SetBool(_animationSelectedParameter, selected);

    }

    public HeroSoundsPlayer GetHeroSoundsPlayer()
    {
        return _model.GetComponent<HeroSoundsPlayer>();
    }


}
