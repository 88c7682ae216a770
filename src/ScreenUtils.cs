/*
 * Computes the visible world area of the main camera from its orthographicSize and aspect. It
 * treats the camera as orthographic and centred on the world origin, and needs a camera tagged
 * MainCamera.
 */
using UnityEngine;

public static class ScreenUtils
{
    public static Vector2 GetInGameScreenDimentions()
    {
        return new Vector2(GetInGameScreenWidth(), GetInGameScreenHeight());
    }

    public static float GetInGameScreenWidth()
    {
        return GetInGameScreenHeight() * Camera.main.aspect;
    }

    public static float GetInGameScreenHeight()
    {
        // orthographicSize is half the visible height.
        return Camera.main.orthographicSize * 2;
    }

    public static float GetInGameScreenLeft()
    {
        return -GetInGameScreenWidth() / 2;
    }

    public static float GetInGameScreenRight()
    {
        return GetInGameScreenWidth() / 2;
    }

    public static float GetInGameScreenBottom()
    {
        return -GetInGameScreenHeight() / 2;
    }

    public static float GetInGameScreenTop()
    {
        return GetInGameScreenHeight() / 2;
    }

    public static float GetInGameScreenCenterX()
    {
        return 0;
    }

    public static float GetInGameScreenCenterY()
    {
        return 0;
    }

    public static Vector2 GetInGameCenterPosition()
    {
        return new Vector2(GetInGameScreenCenterX(), GetInGameScreenCenterY());
    }

    public static Vector2 GetPositionOnScreen(float pcX, float pcY)
    {
        // pcX and pcY run from -1 to 1 across the screen: with size 5 and aspect 16:9 the area is
        // 17.78 by 10, so (1, 0.5) gives (8.89, 2.5).
        return new Vector2(pcX, pcY) * GetInGameScreenDimentions() / 2;
    }
}
