/*
 * A floor plate with three visual states that passes on its HeroDetector's enter, leave, all-in
 * and one-out events only while Activable. SetState picks the material and color for the state and
 * applies them to every indicator renderer. It keeps the per-renderer material copies so they can
 * be destroyed at the next state change and in OnDestroy. Label text and colors can be changed
 * from outside; the color setters take effect only at the next state change.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FloorButton : MonoBehaviour
{
    public enum State
    {
        Activable = 0,
        Active = 1,
        Disable = 2,
    }
    
    [SerializeField] private Material _activableMaterial;
    [SerializeField] private SN<Color> _activableColor;
    [SerializeField] private Material _activeMaterial;
    [SerializeField] private SN<Color> _activeColor;
    [SerializeField] private Material _disableMaterial;
    [SerializeField] private SN<Color> _disableColor;
    [SerializeField] private Renderer[] _indicatorRenderers;
    [SerializeField] private HeroDetector _heroDetector;
    public HeroDetector HeroDetector => _heroDetector;
    [SerializeField] private TMP_Text _text;
    [SerializeField] private State _state;
    
    public event Action<Hero> OnHeroEnter;
    public event Action<Hero> OnHeroLeave;
    public event Action OnAllHeroesIn;
    public event Action OnOneHeroOut;
    
    /// <summary>
    /// Material instances made by reading Renderer.material; null until the first SetState, which
    /// forces that first call to run.
    /// </summary>
    private List<Material> _createdMaterials;

    private void Awake()
    {
        // Builds the initial visuals before the detector events are hooked up.
        this.SetState(_state);

        _heroDetector.OnHeroEntered += TriggerOnHeroEnter;
        _heroDetector.OnHeroLeaved += TriggerOnHeroLeave;
        _heroDetector.OnAllHeroesIn += this.TriggerOnAllHeroesIn;
        _heroDetector.OnOneHeroOut += this.TriggerOnOneHeroOut;
    }

    private void OnDestroy()
    {
        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= TriggerOnHeroEnter;
            _heroDetector.OnHeroLeaved -= TriggerOnHeroLeave;
            _heroDetector.OnAllHeroesIn -= this.TriggerOnAllHeroesIn;
            _heroDetector.OnOneHeroOut -= this.TriggerOnOneHeroOut;
        }
        
        CleanupClonedMaterials();
    }

    private void CleanupClonedMaterials()
    {
        if (_createdMaterials != null)
        {
            foreach (Material createdMaterial in _createdMaterials)
            {
                Destroy(createdMaterial);
            }
        }

        _createdMaterials = null;
    }
    
    /// <summary>
    /// Events that arrive while the button is Active or Disable are dropped, not queued.
    /// </summary>
    private void TriggerOnHeroEnter(Hero hero)
    {
        if (_state == State.Activable)
        {
            OnHeroEnter?.Invoke(hero);        
        }
    }

    private void TriggerOnHeroLeave(Hero hero)
    {
        if (_state == State.Activable)
        {
            OnHeroLeave?.Invoke(hero);   
        }
    }

    private void TriggerOnAllHeroesIn()
    {
        if (_state == State.Activable)
        {
            OnAllHeroesIn?.Invoke();
        }
    }

    private void TriggerOnOneHeroOut()
    {
        if (_state == State.Activable)
        {
            OnOneHeroOut?.Invoke();
        }
    }

    /// <summary>
    /// Reading re.material after assigning it returns this renderer's own instance, so color
    /// changes stay local, and each instance is recorded for later destruction.
    /// </summary>
    private void SetIndicatorMaterial(Material material, Color? color, Color? emitiveColor)
    {
        // Previous instances are destroyed first so switching states does not leak materials.
        CleanupClonedMaterials();
        _createdMaterials = new List<Material>();

        foreach (Renderer re in _indicatorRenderers)
        {
            if (!re)
            {
                string goName = gameObject ? GameObjectUtils.GetFullPath(gameObject) : "NONE";
                Debug.Log($"({goName}) Error: indicator renderer is dead ??");
                continue;
            }
            
            re.material = material;
            Material mat = re.material;
            
            // Only the non-null color is applied: Active sets the base color, the other two states
            // set emission.
            if (color is not null)
            {
                mat.color = color.Value;
            }

            if (emitiveColor is not null)
            {
                mat.SetEmissionColor(emitiveColor.Value);
            }
            
            _createdMaterials.Add(mat);
        }
    }

    /// <summary>
    /// Returns early only when the state is unchanged and visuals already exist. Example: calling
    /// SetActiveColor and then SetState(Active) while already Active shows no change until the
    /// state switches.
    /// </summary>
    public void SetState(State state)
    {
        if (_state == state && _createdMaterials != null)
        {
            return;
        }
        
        _state = state;
        
        Material material;
        Color? indicatorColor = default;
        Color? indicatorEmissionColor = default;

        switch (state)
        {
            case State.Activable:
                material = _activableMaterial;
                indicatorEmissionColor = _activableColor;

                break;
            case State.Active:
                material = _activeMaterial;
                indicatorColor = _activeColor;

                break;
            case State.Disable:
                material = _disableMaterial;
                indicatorEmissionColor = _disableColor;

                break;
            default:
                // Any value outside the three states throws.
                throw new NotImplementedEnumException(state);
        }
        
        this.SetIndicatorMaterial(material, indicatorColor, indicatorEmissionColor);
    }

    public string GetText()
    {
        return _text.text;
    }

    public void SetText(string text)
    {
        _text.text = text;
    }

    public void SetTextColor(Color color)
    {
        _text.color = color;
    }

    /// <summary>
    /// Stores the color only; the current visuals are not refreshed.
    /// </summary>
    public void SetActiveColor(Color color)
    {
        _activeColor = color;
    }

    public void SetActivableColor(Color color)
    {
        _activableColor = color;
    }

    public void SetDisableColor(Color color)
    {
        _disableColor = color;
    }
}
