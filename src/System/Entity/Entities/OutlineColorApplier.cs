/*
 * Exposes an Outlinable's outline colour through IHaveColor, reading it directly and setting it
 * from a ColorInfoData's main colour.
 */
using EPOOutline;
using UnityEngine;

public class OutlineColorApplier : MonoBehaviour, IHaveColor
{
    [SerializeField] private Outlinable _outlinable;

    public Color GetColor()
    {
        return _outlinable.OutlineParameters.Color;
    }

    public void SetColor(ColorInfoData colorInfo)
    {
        _outlinable.OutlineParameters.Color = colorInfo.MainColor;
    }
}
