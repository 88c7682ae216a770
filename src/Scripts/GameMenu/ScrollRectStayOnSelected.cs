using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectStayOnSelected : MonoBehaviour
{
    private ScrollRect _scrollRect;
    /// <summary>
    /// Vector2 actions only. If set, will only check movement on the indicates actions.
    /// To not compute things if not needed.
    /// </summary>
    [SerializeField, Tooltip("Vector2 actions only. To not compute things if not needed.")] private List<InputActionReference> _onThisActionsOnly;
    
    /// <summary>
    /// Vector2 actions only. If set, will stop automatic scrolling when movement is detected on one of these actions.
    /// To able to manually scroll if wanted.
    /// </summary>
    [SerializeField, Tooltip("Vector2 actions only. To able to manually scroll if wanted. So put action that manually scroll.")] private List<InputActionReference> _stopOnThisActions;

    /// <summary>
    /// If scrolling, will auto scroll the content toward the selected.
    /// </summary>
    [SerializeField]
    private float _automaticProgressiveScrollSpeed = 500f;

    [Header("Offsets")]
    /// <summary>
    /// Offset you want to add at the top. (we should already look at the Selectable size, so it is more if you want to see more than the Selectable) 
    /// </summary>
    [SerializeField, Tooltip("Offset you want to add at the top. (we should already look at the Selectable size, so it is more if you want to see more than the Selectable)")]
    private Vector2 _scrollTopOffset = Vector2.zero;
    
    /// <summary>
    /// Offset you want to add at the bottom. (we should already look at the Selectable size, so it is more if you want to see more than the Selectable) 
    /// </summary>
    [SerializeField, Tooltip("Offset you want to add at the bottom. (we should already look at the Selectable size, so it is more if you want to see more than the Selectable)")]
    private Vector2 _scrollBottomOffset = Vector2.zero;

    private List<InputAction> _onlyActions;
    private List<InputAction> _stopActions;
    private PlayerInputReferenceActionFinder _actionFinder;

    private bool _needScrolling;

    private void Awake()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        _needScrolling = false;
        
        _actionFinder = new PlayerInputReferenceActionFinder();
        
        // Actions are resolved on each enable and cleared on disable.
        _onlyActions = _actionFinder.FindActions(_onThisActionsOnly, true).ToList();
        _stopActions = _actionFinder.FindActions(_stopOnThisActions, true).ToList();
    }

    private void OnDisable()
    {
        _actionFinder?.Dispose();
        _actionFinder = null;
        _onlyActions.Clear();
        _stopActions.Clear();
    }

    /// <summary>
    /// Size asking for top and bottom, so if you want to see more than the Selectable, you have to add the offset.
    /// </summary>
    /// <param name="topPos"></param>
    /// <param name="bottomPos"></param>
    private void GetTopAndBottomPos(out Vector2 topPos, out Vector2 bottomPos)
    {
        var selectedGo = EventSystem.current.currentSelectedGameObject;
        // Requires a selected object; both callers check for one first.
        var selectableSize = selectedGo.transform.ToRectTransform();
        
        var selectedHeight = selectableSize.rect.height;
        var selectableCenter = selectableSize.rect.center;
        // Kept in the ScrollRect's local space, the same space as viewRect.rect used in the
        // containment tests.
        var selectedPosition = (Vector2)_scrollRect.transform.InverseTransformPoint(selectedGo.transform.position);

        // Example: selected at (0,-300) with a rect centred at (0,0) and 40 high gives top
        // (0,-280) and bottom (0,-320). The offsets are then added as they are.
        topPos = selectedPosition + selectableCenter + Vector2.up * selectedHeight * 0.5f;
        bottomPos = selectedPosition + selectableCenter + Vector2.down * selectedHeight * 0.5f;

        topPos += _scrollTopOffset;
        bottomPos += _scrollBottomOffset;
    }
    
    private bool NeedToScroll()
    {
        var e = EventSystem.current.currentSelectedGameObject;
        if (!e) return false;

        var content = _scrollRect.content;
        // Selections outside this content never trigger scrolling.
        if (!e.transform.IsChildOf(content.transform))
            return false;

        GetTopAndBottomPos(out var topPos, out var bottomPos);
        var viewRect = _scrollRect.transform.ToRectTransform();
        var isTopInView = viewRect.rect.Contains(topPos);
        var isBottomInView = viewRect.rect.Contains(bottomPos);
            
        // if fully in view, no need to scroll
        if (isTopInView && isBottomInView) return false;

        return true;
    }

    private void ProgressiveScrollToSelected()
    {
        var content = _scrollRect.content;
        if (!EventSystem.current.currentSelectedGameObject)
        {
            _needScrolling = false;
            return;
        }
        
        GetTopAndBottomPos(out var topPos, out var bottomPos);
        Canvas.ForceUpdateCanvases();

        var viewRect = _scrollRect.transform.ToRectTransform();
        
        Vector2 offset;
        // The top edge is tested first, so it wins when the element is taller than the view. The
        // offset is measured from the view rect's minimum corner.
        if (!viewRect.rect.Contains(topPos))
        {
            offset = topPos - viewRect.rect.position;
        }
        else if (!viewRect.rect.Contains(bottomPos))
        {
            offset = bottomPos - viewRect.rect.position;
        }
        else
        {
            _needScrolling = false;
            return;
        }

        if (!_scrollRect.vertical)
            offset.y = 0;
        
        if (!_scrollRect.horizontal)
            offset.x = 0;
        
        // Only the direction is kept, so the speed is constant regardless of distance. At 500 and
        // 60 fps that is about 8.3 px per frame.
        offset = offset.normalized;
        // The content moves opposite to the target so that the target comes into view.
        offset *= -1;
        
        content.anchoredPosition += offset * _automaticProgressiveScrollSpeed * Time.unscaledDeltaTime;
    }
    
    private void Update()
    {
        // Once started, scrolling continues every frame until the element is in view, the
        // selection is cleared, or a stop action moves.
        if (_needScrolling)
        {
            if (_stopOnThisActions != null && _stopOnThisActions.Any())
            {
                foreach (var action in _stopActions)
                {
                    var movement = action.ReadValue<Vector2>();
                    if (movement.magnitude > 0)
                    {
                        _needScrolling = false;
                        return;
                    }
                }
            }

            ProgressiveScrollToSelected();
            return;
        }

        // With no filter list, visibility is checked every frame. Otherwise it is checked only on
        // frames where a listed action reads nonzero.
        if (_onThisActionsOnly == null || _onThisActionsOnly.Count == 0)
        {
            _needScrolling = NeedToScroll();
            return;
        }

        var actionTriggered = false;
        foreach (var action in _onlyActions)
        {
            var value = action.ReadValue<Vector2>();
            if (value.magnitude > 0)
            {
                actionTriggered = true;
                break;
            }
        }

        if (actionTriggered)
        {
            _needScrolling = NeedToScroll();
        }
    }
}
