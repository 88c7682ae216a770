/*
 * Stretches a RectTransform to fill the space its siblings leave along one axis. It sums the
 * widths or heights of the siblings before and after it in hierarchy order, adds fixed offsets,
 * and sets anchors and offsets so it spans the parent minus those sums. Sizing reruns on enable,
 * when its own rect changes size, and when TriggerUpdateSizingOnChildren is called on an ancestor,
 * and it also runs in edit mode. The last applied sums are cached so an unchanged layout skips
 * rewriting the rect.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TakeSpaceLeftTransformExtension
{
    /// <summary>
    /// Resizes every TakeSpaceLeft below this transform; a sibling changing size does not by itself
    /// trigger the callback on this component.
    /// </summary>
    public static void TriggerUpdateSizingOnChildren(this Transform transform)
    {
        foreach (var takeSpaceLeft in transform.GetComponentsInChildren<TakeSpaceLeft>())
        {
            takeSpaceLeft.UpdateSizing();
        }
    }
}

[ExecuteInEditMode]
public class TakeSpaceLeft : MonoBehaviour
{
    enum Direction { Horizontal, Vertical }

    [SerializeField]
    private Direction TakeSpaceDirection;

    [SerializeField]
    private float _beforeOffset;
    [SerializeField]
    private float _afterOffset;

    /// <summary>
    /// Sums from the last applied layout. Both start at 0, so if the first computed sums are also 0
    /// the anchors and offsets are left untouched.
    /// </summary>
    private float _childrenBeforeSize;
    private float _childrenAfterSize;

    void OnEnable()
    {
        UpdateSizing();
    }

    public void UpdateSizing()
    {
        float childrenBeforeSize = _beforeOffset;
        float childrenAfterSize = _afterOffset;

        for (int i = 0; i < transform.parent.childCount; i++)
        {
            RectTransform other = transform.parent.GetChild(i).ToRectTransform();

            // Hierarchy order decides the side, not the siblings' actual positions. In horizontal
            // mode the earlier siblings set the left inset; in vertical mode they set the bottom
            // inset. Inactive siblings are counted too.
            float childRectSize = TakeSpaceDirection == Direction.Horizontal ? other.rect.width : other.rect.height;
            if (i < transform.GetSiblingIndex())
            {
                childrenBeforeSize += childRectSize;
            }
            else if (i > transform.GetSiblingIndex())
            {
                childrenAfterSize += childRectSize;
            }
        }

        // Uses exact float comparison, so any change in either sum reapplies the layout.
        if (_childrenBeforeSize == childrenBeforeSize && _childrenAfterSize == childrenAfterSize)
            return;

        _childrenBeforeSize = childrenBeforeSize;
        _childrenAfterSize = childrenAfterSize;

        var rect = transform.ToRectTransform();
        rect.anchorMin = Vector3.zero;
        rect.anchorMax = Vector3.one;
        rect.pivot = Vector3.one * 0.5f;

        if (TakeSpaceDirection == Direction.Horizontal)
        {
            // Example: with sums of 100 before and 40 after in a 500-wide parent, the rect is 360
            // wide and starts 100 from the left.
            rect.offsetMin = new Vector2(childrenBeforeSize, 0);
            rect.offsetMax = new Vector2(-childrenAfterSize, 0);
        }
        else
        {
            rect.offsetMin = new Vector2(0, childrenBeforeSize);
            rect.offsetMax = new Vector2(0, -childrenAfterSize);
        }
    }

    /// <summary>
    /// Rewriting the offsets changes this rect's size and calls back here; the cache check ends
    /// that second pass early.
    /// </summary>
    private void OnRectTransformDimensionsChange()
    {
        UpdateSizing();
    }
}
