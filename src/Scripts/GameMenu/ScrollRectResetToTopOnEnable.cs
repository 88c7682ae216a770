/*
 * On every enable, sets the ScrollRect's normalizedPosition to (1, 1), the top edge and the right
 * end.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectResetToTopOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        var scrollRect = GetComponent<ScrollRect>();
        scrollRect.normalizedPosition = Vector2.one;
    }
}
