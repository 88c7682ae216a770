/*
 * Quits the application in Awake; in the Unity editor Application.Quit does nothing.
 */
using UnityEngine;

public class QuitAtAwake : MonoBehaviour
{
    private void Awake()
    {
        Application.Quit();
    }
}
