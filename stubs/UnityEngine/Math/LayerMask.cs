// Stand-in for UnityEngine.LayerMask (Unity engine).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The project's layers (index = layer number); empty entries are unused layers.
        private static readonly string[] s_LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
            "Ground", "Wall", "CameraWallHideable", "Enemy", "Hero", "Room", "RoomActiver",
            "Projectile", "ProjectileHero", "ProjectileEnemy", "ContactWeapon", "PropsSliced",
            "HeroTriggerCollider", "HeroDroppedItem", "DestructibleProps", "DestructiblePropsDetector",
            "StaticObstacle", "OnlyEnemyTeam",
        };

        // -1 for an unknown name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_LayerNames, layerName);
        }
    }
}
