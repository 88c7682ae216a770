using AYellowpaper.SerializedCollections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component is here to allow an hero to change its model because of upgrade
/// This information is boeing stored in the Hero component
/// We have to set up all Renderer in SerializedCollection
/// </summary>
public class HeroModifiableSkin : MonoBehaviour
{
    [SerializeField] private SerializedDictionary<string, Renderer> _modifiableRenderers;
    /// <summary>
    /// Original active flag and shared material of each renderer, captured when it is first
    /// modified.
    /// </summary>
    Dictionary<Renderer, RendererState> _initialStates;
    public void Awake()
    {
        _initialStates = new();
    }

    private void AddModifiableRendererIFN(Renderer renderer)
    {
        // Only the first capture is kept, so later changes never overwrite the original state.
        if (!_initialStates.ContainsKey(renderer))
        {
            _initialStates[renderer] = new RendererState
            {
                Active = renderer.gameObject.activeSelf,
                Material = renderer.sharedMaterial,
            };
        }
    }

    private Renderer GetModifiableRenderer(string name)
    {
        if (!_modifiableRenderers.ContainsKey(name))
        {
            // An unknown name logs an error and returns null; callers then change nothing.
            UnityEngine.Debug.LogError($"No renderer with the name {name}");
            return null;
        }

        var renderer = _modifiableRenderers[name];
        // Captured before the caller modifies the renderer.
        AddModifiableRendererIFN(renderer);

        return renderer;
    }

    public void SetAllRendererMaterial(Material material, List<string> excepts)
    {
        foreach (var name in _modifiableRenderers.Keys)
        {
            // A null excepts list changes every renderer.
            if (excepts == null || (excepts != null && !excepts.Contains(name)))
            {
                SetRendererMaterial(name, material);
            }
        }
    }

    public void SetRendererMaterial(string name, Material material)
    {
        var renderer = GetModifiableRenderer(name);
        if (renderer != null)
        {
            renderer.sharedMaterial = material;
        }
    }

    public void SetRendererActive(string name, bool active)
    {
        var renderer = GetModifiableRenderer(name);
        if (renderer != null)
        {
            renderer.gameObject.SetActive(active);
        }
    }

    public void RevertAllModification()
    {
        foreach (var state in _initialStates)
        {
            state.Key.gameObject.SetActive(state.Value.Active);
            state.Key.sharedMaterial = state.Value.Material;
        }
        // Clearing lets the next modification capture the current state as the new original.
        _initialStates.Clear();
    }

    class RendererState
    {
        public bool Active;
        public Material Material;
    }
}
