/*
 * Component with an empty Awake; adding it to an object runs no code.
 */
using UnityEngine;

public class ShouldDisplayQuitButton : MonoBehaviour
{
    void Awake()
    {
    }
}
