/*
 * Keeps the heroes, devices and cosmetics chosen on the selection screen in one object that
 * survives scene loads, and rebuilds those heroes in a later scene. SetSelection stores a copy of
 * the list. SpawnCharacters creates one hero per entry in list order and looks up the indicator
 * and skin by name. The static SpawnCharactersAndHandleNoSelection falls back to a default hero
 * when run in the editor with no saved instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// While in editor, if no HeroSelectionSave have been instantiated, then in LevelRewardsIntro `possible characters
/// to spawn` won't be null
/// </summary>
public class HeroSelectionSave : MonoBehaviour
{
    /// <summary>
    /// One player's saved choice; cosmetics are stored by name and looked up again through
    /// CosmeticHandler at spawn.
    /// </summary>
    [Serializable]
    public class SelectionInfo
    {
        public InputDevice[] InputDevices;
        /// <summary>
        /// Index into Globals.Instance.HeroPrefabs.
        /// </summary>
        public int SelectedIndex;
        public int PlayerId;
        public string SelectedIndicatorName;
        public string SelectedSkinName;

        /// <summary>
        /// InputDevices must be non-null here, because each device name is joined.
        /// </summary>
        public string ToDebugString()
        {
            return $"PlayerId: {PlayerId}. HeroIndex: {SelectedIndex}. Devices: {string.Join(';', InputDevices.Select(d => d.name))}" +
                   $" Indicator: {SelectedIndicatorName}. " +
                   $" Skin: {SelectedSkinName}. ";
        }
    }
    public static HeroSelectionSave Instance;

    [SerializeField]
    [ReadOnlyField]
    private List<SelectionInfo> _selectionInfos;

    /// <summary>
    /// FindObjectsOfType counts this object too, so a count above 1 means another copy exists and
    /// this one destroys itself before it registers.
    /// </summary>
    private void Awake()
    {
        if (FindObjectsOfType<HeroSelectionSave>().Count() > 1)
        {
            Debug.Log("An instance of HeroSelectionSave already exists");
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        Instance = this;
    }

    /// <summary>
    /// Returns an empty sequence when nothing has been saved. Each hero receives info.PlayerId and
    /// also playerId, its position in the list, so entries saved for players 0 and 2 spawn at
    /// positions 0 and 1.
    /// </summary>
    public IEnumerable<GameObject> SpawnCharacters(Vector3 position, Transform parent)
    {
        if (_selectionInfos == null) return Enumerable.Empty<GameObject>();
        
        var heroes = new List<GameObject>();

        int playerId = 0;
        foreach (var info in _selectionInfos)
        {
            int selectedIndex = info.SelectedIndex;
            var devices = info.InputDevices;
            Debug.Log($"Spawn of #{selectedIndex}. PlayerId: {info.PlayerId}. {info.ToDebugString()}");
            var heroPrefab = Globals.Instance.HeroPrefabs[selectedIndex];
            var hero = GameObjectFactory.Instantiate(heroPrefab, position, Quaternion.identity, parent);
            var indicator = CosmeticHandler.Instance.GetIndicators().GetIndicatorImageWithName(info.SelectedIndicatorName);
            var skin = CosmeticHandler.Instance.GetSkins().GetSkinWithName(info.SelectedSkinName);
            hero.GetComponent<Hero>().OnSpawn(devices, info.PlayerId, playerId, indicator, skin);
            heroes.Add(hero);

            playerId++;
        }
    
        return heroes;
    }
    
    /// <summary>
    /// Save selected heroes indices and input devices.
    /// </summary>
    public void SetSelection (IEnumerable<SelectionInfo> selection)
    {
        // ToList copies the sequence, so later changes to the caller's source leave the saved list
        // unchanged.
        _selectionInfos = selection.ToList();
        
        Debug.Log($"Saved selection : {_selectionInfos.Select(s => s.ToDebugString()).ToStringWithSeparator(';')}");
    }
    
    /// <summary>
    /// Get how many heroes have been selected and not removed later.
    /// </summary>
    /// <returns>The amount of selected heroes</returns>
    public int GetSelectionCount()
    {
        // Expects SetSelection to have run first.
        return _selectionInfos.Count();
    }

    /// <summary>
    /// With no saved instance, the editor spawns one hero at index 0 that uses its own PlayerInput
    /// devices and has no indicator or skin; outside the editor it logs an error and returns
    /// nothing.
    /// </summary>
    public static IEnumerable<GameObject> SpawnCharactersAndHandleNoSelection(Transform parent)
    {
        if (Instance != null)
        {
            Debug.Log("Spawn save heroes");
            return Instance.SpawnCharacters(Vector3.zero, parent).ToList();
        }
        else if (Application.isEditor)
        {
            Debug.Log("Spawn editor hero");
            int[] heroesIndices = new[] { 0 };
            var heroes = new List<GameObject>(heroesIndices.Length);
            InputDevice[] inputDevices = null;
            for (var i = 0; i < heroesIndices.Length; i++)
            {
                var index = heroesIndices[i];
                var hero = GameObjectFactory.Instantiate(Globals.Instance.HeroPrefabs[index], Vector3.zero, Quaternion.identity, parent);
                // Devices come from the first spawned hero and are reused for any later ones.
                inputDevices ??= hero.GetComponent<PlayerInput>().devices.ToArray();
                hero.GetComponent<Hero>().OnSpawn(inputDevices, i, i, null, null);
                heroes.Add(hero);
            }
            return heroes;
        }
        else
        {
            Debug.LogError("Start with no hero selected outstide of editor?");
            return Enumerable.Empty<GameObject>();
        }
    }

    public IEnumerable<int> GetSelectedIndex()
    {
        // Evaluated lazily, so it reflects the saved list at the time it is enumerated.
        return _selectionInfos.Select(i => i.SelectedIndex);
    }
    public IEnumerable<SelectionInfo> GetSelectionInfos()
    {
        // Returns a copy, so callers can't change the saved list.
        return _selectionInfos.ToList();
    }
}
