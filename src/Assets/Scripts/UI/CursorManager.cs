/*
 * Draws a UI image that follows the mouse in place of the system cursor, as a single instance that
 * persists across scene loads. Callers push cursor styles with Enqueue and remove them with
 * Dequeue. The most recently added style still in the list wins, and the default is used when the
 * list is empty. Each frame the image moves to the mouse position and is shown only while the
 * pointer is inside the screen. The system cursor is hidden exactly when the image is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

[System.Serializable]
public class CursorInfo
{
    [SerializeField] public Sprite Image;
    [SerializeField] public Color Color = Color.white;
    [SerializeField] public float Scale = 1f;
    [SerializeField, Tooltip("(0, 0) is top left")] public Vector2 Pivot = new Vector2(0, 0);
}

public class CursorManager : MonoBehaviour
{
    public static CursorManager Instance;

    [SerializeField] Image _image;
    [SerializeField] CursorInfo _defaultCursor;

    List<CursorInfo> _cursorModfiers = new();

    void Awake()
    {
        // The second check uses Unity's overloaded bool, so a destroyed earlier instance no longer
        // counts and this one takes over.
        if (Instance != null && Instance)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;

        UpdateCursorImage();
    }

    public void Enqueue(CursorInfo cursorInfo)
    {
        _cursorModfiers.Add(cursorInfo);
        UpdateCursorImage();
    }

    public void Dequeue(CursorInfo cursorInfo)
    {
        // Remove drops only the first matching entry, so a style enqueued twice needs two Dequeue
        // calls.
        _cursorModfiers.Remove(cursorInfo);
        UpdateCursorImage();
    }

    void UpdateCursorImage()
    {
        if (!_image)
        {
            Debug.LogWarning("No image component for cursor.");
            return;
        }

        var cursorInfo = _cursorModfiers.LastOrDefault();

        if (cursorInfo == null)
        {
            cursorInfo = _defaultCursor;
        }

        _image.sprite = cursorInfo.Image;
        _image.color = cursorInfo.Color;
        _image.transform.localScale = Vector3.one * cursorInfo.Scale;
        // Pivot is authored with y measured from the top, while RectTransform pivots measure from
        // the bottom, so y is flipped. For example, (0, 0) becomes (0, 1).
        _image.transform.ToRectTransform().pivot = new Vector2(cursorInfo.Pivot.x, 1f - cursorInfo.Pivot.y);
    }

    void SetCustomCursorVisible(bool visible)
    {
        _image.enabled = visible;
        Cursor.visible = !visible;
    }

    void Update()
    {
        // With no mouse device, the custom image is hidden and the system cursor is made visible.
        if (Mouse.current == null)
        {
            SetCustomCursorVisible(false);
            return;
        }

        var pos = new Vector2(Mouse.current.position.x.value, Mouse.current.position.y.value);
        _image.transform.position = pos;

        bool isInScreen = pos.x >= 0 && pos.x <= Screen.width && pos.y >= 0 && pos.y <= Screen.height;
        SetCustomCursorVisible(isInScreen);
    }
}
