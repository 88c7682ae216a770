/*
 * Keeps one Steam achievement's API name in an asset and unlocks that achievement on Steam through
 * Steamworks.
 */
using Steamworks;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(fileName = "Achievement", menuName = "ScriptableObjects/Achievement")]
    public class AchievementInfo : ScriptableObject
    {
        [SerializeField, Tooltip("The achievement's API name on Steam")] private string _steamName;

        public void Unlock()
        {
            var achievement = new Steamworks.Data.Achievement(_steamName);
            // The achievement is already unlocked on Steam, so it returns without logging or
            // triggering it again.
            if (achievement.State)
            {
                return;
            }
            Debug.Log($"Unlock achievement {_steamName}");
            achievement.Trigger();
        }
    }
}
