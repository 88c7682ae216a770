/*
 * A type whose color is set from a ColorInfoData and read back as a Unity Color.
 */
using UnityEngine;

public interface IHaveColor
{
    void SetColor(ColorInfoData colorInfo);
    Color GetColor();
}
