/*
 * Publishes this scene's difficulty asset as the global setting during Awake.
 */
using UnityEngine;

public class DifficultySetter : MonoBehaviour
{
    [SerializeField] private GameDifficulty _gameDifficulty = null;

    private void Awake()
    {
        GlobalSettings.GameDifficulty = _gameDifficulty;
    }
}
