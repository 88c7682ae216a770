/*
 * Draws the minimap's overlay markers. Each PrepareForDisplay refreshes the map texture, destroys
 * every marker under _overlayElementsParent and rebuilds them from the current level's
 * teleporters, chests, objective rooms, awake enemies and heroes. Every marker goes through
 * PutOverlayElementAt, which turns a world position into an anchored UI position from
 * MinimapData's world size and offset. Chests and objective rooms appear only in seen rooms, and
 * locked teleporters only when their room was seen. Room markers are usable only when teleporting
 * is enabled, and one of them is selected so MinimapNavigation can move the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization;

public class Minimap : MonoBehaviour
{
    /// <summary>
    /// Read only by GenerateOverlayElements, so a change through SetTeleporterEnabled shows on the
    /// next PrepareForDisplay. It decides whether room markers are usable, where they sit in draw
    /// order and whether the controls tooltip shows.
    /// </summary>
    [SerializeField] private bool _teleporterEnabled;
    
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Image _mainImage;
    
    [SerializeField] private MapGenerator.MinimapData _minimapData;

    [SerializeField] private TMP_Text _controlsTooltip;

    [Tooltip("Overlay")]
    [SerializeField] private GameObject _overlayElementsParent;
    [SerializeField] private GameObject _heroPositionPrefab;
    [SerializeField] private GameObject _enemyIndicatorPrefab;
    [SerializeField] private GameObject _roomIndicatorPrefab;
    [SerializeField] private GameObject _powerChestIndicatorPrefab;
    [SerializeField] private GameObject _ameliorationChestIndicatorPrefab;
    [SerializeField] private GameObject _objectiveRoomIndicatorPrefab;
    /// <summary>
    /// When false, enabling draws nothing and the caller has to invoke PrepareForDisplay itself.
    /// </summary>
    [SerializeField] private bool _prepareForDisplayOnEnable = true;

    /// <summary>
    /// Captured from the background image on each SetForHero call; a hero tint keeps its alpha.
    /// </summary>
    private Color _initialBackgroundColor;
    
    private void Start()
    {
        // Unity runs OnEnable before Start on the first activation, so the first PrepareForDisplay
        // comes before this image setup.
        _minimapData.InitializeImageWithData(_mainImage);
    }

    private void OnEnable()
    {
        if (_prepareForDisplayOnEnable) PrepareForDisplay();
    }

    public void PrepareForDisplay()
    {
        Debug.Log(GameObjectUtils.GetFullPath(gameObject) + " - Prepare minimap for display.");
        
        _minimapData.RefreshRealTexture();
        GenerateOverlayElements();
    }

    /// <summary>
    /// Scales (world XZ + offset) by the overlay rect's pixels per world unit. Example: a 200x200
    /// rect over a 100x100 world gives 2 pixels per unit, so world (10, y, -20) with offset (50,
    /// 50) lands at (60, 30) * 2 = (120, 60).
    /// </summary>
    private GameObject PutOverlayElementAt(GameObject prefab, Vector3 worldPosition)
    {
        var sizeInWorldUnits = _minimapData.WorldUnitSize;
        var offset = _minimapData.WoldToTextureOffset;

        var rect = _overlayElementsParent.transform.ToRectTransform().rect;
        var pixelSize = new Vector2(rect.width / sizeInWorldUnits.x, rect.height / sizeInWorldUnits.y);

        var position = (worldPosition.ToVector2XZ() + (Vector2)offset) * pixelSize;
        var localPosition = position.ToVector3WithZ(0f);
        
        // Spawned at the origin under the overlay parent, then placed through anchoredPosition so
        // the value is relative to the parent's rect.
        var go = Instantiate(prefab, Vector3.zero, prefab.transform.rotation, _overlayElementsParent.transform);
        go.transform.ToRectTransform().anchoredPosition = localPosition;
        return go;
    }

    /// <summary>
    /// False for anything under a HiddenRoom, or under a RoomActiver whose RoomChild is not in
    /// SeenRooms. True when no RoomActiver parent exists.
    /// </summary>
    private bool SeenRoomWithChildren(GameObject child)
    {
        // The true argument also finds inactive HiddenRoom parents, so a disabled hidden room
        // still hides its contents.
        var hiddenRoom = child.GetComponentInParent<HiddenRoom>(true);
        if (hiddenRoom)
        {
            return false;
        }
        
        var roomActiver = child.GetComponentInParent<RoomActiver>();
        if (roomActiver)
        {
            var roomChild = roomActiver.RoomChild.transform;
            if (!_minimapData.SeenRooms.Contains(roomChild))
            {
                return false;
            }
        }

        return true;
    }
    
    public void SetTeleporterEnabled(bool teleporterEnabled)
    {
        _teleporterEnabled = teleporterEnabled;
    }

    /// <summary>
    /// With a hero, the background takes the hero's main colour and the tooltip shows that hero's
    /// own bindings. With null, it keeps its colour and shows the global bindings.
    /// </summary>
    public void SetForHero(Hero hero)
    {
        _initialBackgroundColor = _backgroundImage.color;
        
        string moveInput;
        string teleportInput;
        
        if (hero == null)
        {
            _backgroundImage.color = _initialBackgroundColor;
            moveInput = Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.MinimapNavigationMove);
            teleportInput = Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.ValidateSelection);
        }
        else
        {
            var color = hero.GetColorInfoData().MainColor;
            _backgroundImage.color = color.CloneWithAlpha(_initialBackgroundColor.a);
            moveInput = ControlsCode.GetIconBaliseFor(hero.PlayerInputHandler.MinimapNavigationMoveAction);
            teleportInput = ControlsCode.GetIconBaliseFor(hero.PlayerInputHandler.ValidateSelectionAction);
        }
        
        // For a mouse user the move slot shows the select binding too, since clicking a marker
        // replaces stick navigation.
        _controlsTooltip.GetLocalizedString()
            .AddOrSetParameters(
                new Dictionary<string, object>
                {
                    {
                        "moveInput", hero != null && hero.PlayerInputHandler.IsUsingMouse
                            ? teleportInput
                            : moveInput
                    },
                    { "teleportInput", teleportInput }
                });
    }
    
    /// <summary>
    /// Clears navigation on the enabled markers. Moving between them is done by MinimapNavigation's
    /// angle search.
    /// </summary>
    private void SetRoomIndicatorNavigation(List<MinimapRoomIndicator> roomIndicators)
    {
        foreach (var indicator in roomIndicators.Where(r => r.IsEnabled()).ToArray())
        {
            indicator.SetNavigationToNone();
        }
    }
    
    /// <summary>
    /// Builds one marker per active teleporter that passes the seen-room check and selects one
    /// marker.
    /// </summary>
    private void PutRoomIndicatorsOverlay(bool teleporterEnabled)
    {
        var roomIndicators = new List<MinimapRoomIndicator>();
        var teleporters = Globals.Instance.CurrentLevel.GetComponentsInChildren<Teleporter>(true);

        var index = 0;
        foreach (var teleporter in teleporters)
        {
            if (!teleporter.gameObject.activeSelf)
            {
                continue;
            }
            
            var roomActiver = teleporter.GetComponentInParent<RoomActiver>();
            if (roomActiver)
            {
                var roomChild = roomActiver.RoomChild.transform;
                // Unlocked teleporters show even in unseen rooms. Teleporters with no RoomActiver
                // parent always show.
                if (teleporter.IsLock && !_minimapData.SeenRooms.Contains(roomChild))
                {
                    continue;
                }
            }
            
            var go = PutOverlayElementAt(_roomIndicatorPrefab, teleporter.transform.position);
            // The counter advances only for placed markers, so names stay consecutive.
            go.name = $"room indicator #{index++}";
            var roomIndicator = go.GetComponent<MinimapRoomIndicator>();
            roomIndicator.Teleporter = teleporter;

            var roomIndicatorEnabled = teleporterEnabled;
            // Refreshed first so CanBeUse is current. An unusable teleporter gets a disabled
            // marker even when teleporting is allowed.
            teleporter.UpdateCanBeUse();
            if (!teleporter.CanBeUse)
            {
                roomIndicatorEnabled = false;
            }
            roomIndicator.SetEnable(roomIndicatorEnabled);
            
            roomIndicators.Add(roomIndicator);
        }

        // Without heroes the first marker is chosen. Otherwise it is the marker nearest the first
        // hero, which may be a disabled one.
        var firstHero = Globals.Instance.GetAllHeroes().FirstOrDefault();
        MinimapRoomIndicator selectedIndicator;
        if (!firstHero)
        {
            selectedIndicator = roomIndicators.FirstOrDefault();
        }
        else
        {
            selectedIndicator = roomIndicators
                .MinByOrDefault(r => firstHero.transform
                    .GetDistanceWithSameY(r.Teleporter.transform.position));
        }
        
        // Null when no teleporter passed the filters, so nothing gets selected.
        selectedIndicator?.Select();

        SetRoomIndicatorNavigation(roomIndicators);
    }
    
    private void PutChestsOverlay()
    {
        foreach (var chest in Globals.Instance.CurrentLevel.GetComponentsInChildren<Chest>(true))
        {
            if (!SeenRoomWithChildren(chest.gameObject))
            {
                continue;
            }
            
            // Any chest that is not a PowerChest uses the amelioration prefab.
            var prefab = chest is PowerChest ? _powerChestIndicatorPrefab : _ameliorationChestIndicatorPrefab;
            
            var go = PutOverlayElementAt(prefab, chest.transform.position);

            // Locked wins over hero ownership: a locked chest reserved for a hero still shows red.
            Color color;
            if (chest.IsLocked)
            {
                color = Color.red;
            }
            else if (chest.OnlyForHero != null)
            {
                color = chest.OnlyForHero.GetColorInfo().MainColor;
            }
            else
            {
                color = Color.white;
            }

            // Applied after the colour choice, so an empty locked chest is red at alpha 0.5.
            if (chest.IsEmpty)
            {
                color = color.CloneWithAlpha(0.5f);
            }

            go.GetComponent<Image>().color = color;
        }
    }

    private void PutObjectiveRoomOverlay()
    {
        foreach (var objectiveRoom in Globals.Instance.CurrentLevel.GetComponentsInChildren<ObjectiveRooms.ObjectiveRoom>(true))
        {
            if (!SeenRoomWithChildren(objectiveRoom.gameObject))
            {
                continue;
            }
            
            var prefab = _objectiveRoomIndicatorPrefab;
            var go = PutOverlayElementAt(prefab, objectiveRoom.FloorButtonPosition);

            Color color;
            // Green for success, red for failure, yellow while the room is unfinished.
            if (objectiveRoom.IsFinished)
            {
                if (objectiveRoom.FinishedWithSuccess)
                {
                    color = Color.green;
                }
                else
                {
                    color = Color.red;
                }
            }
            else
            {
                color = Color.yellow;
            }

            go.GetComponent<Image>().color = color;
        }
    }

    private void PutAwakeEnemiesOverlay()
    {
        // Every child of EnemyAwakeParent is marked, with no seen-room filter.
        foreach (var enemyT in Globals.Instance.CurrentLevel.EnemyAwakeParent.GetChildren(false))
        {
            var prefab = _enemyIndicatorPrefab;
            var go = PutOverlayElementAt(prefab, enemyT.position);
        }
    }

    private void PutHeroesOverlay()
    {
        foreach (var hero in Globals.Instance.GetAllHeroes())
        {
            var prefab = _heroPositionPrefab;
            var position = hero.transform.position;
            var go = PutOverlayElementAt(prefab, position);
            go.GetComponent<Image>().color = hero.GetColorInfo().MainColor;
        }
    }

    /// <summary>
    /// Later children draw on top in Unity UI. Without teleporting, room markers go first, beneath
    /// everything. With it, they go after enemies, above chests, objectives and enemies. Heroes are
    /// always drawn last.
    /// </summary>
    private void GenerateOverlayElements()
    {
        _controlsTooltip.enabled = _teleporterEnabled;
        // Clears the previous markers so repeated calls don't stack duplicates.
        _overlayElementsParent.transform.DestroyAllChildren(false);

        if (!_teleporterEnabled)
        {
            PutRoomIndicatorsOverlay(_teleporterEnabled);
        }
        
        PutChestsOverlay();
        
        PutObjectiveRoomOverlay();
        
        PutAwakeEnemiesOverlay();

        if (_teleporterEnabled)
        {
            PutRoomIndicatorsOverlay(_teleporterEnabled);
        }

        PutHeroesOverlay();
    }
}
