/*
 * Moves the object each frame along Direction at Speed units a second, in local or world space, on
 * scaled or unscaled time.
 */
using UnityEngine;

public class MoveToDirection : MonoBehaviour
{
    public Vector3 Direction;
    public float Speed = 1f;
    public bool UseLocalPosition;
    public bool UseUnscaleTime;

    private void Update()
    {
        float deltaTime = UseUnscaleTime ? Time.unscaledDeltaTime : Time.deltaTime;
        // Direction isn't normalized, so its length scales the speed: (2, 0, 0) at Speed 1 moves 2
        // units a second.
        Vector3 movement = Direction * Speed * deltaTime;
        if (UseLocalPosition)
            transform.localPosition += movement;
        else
            transform.position += movement;
    }
}
