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

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // -1 for an unknown name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_LayerNames, layerName);
        }

        // "" for an unnamed layer.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length) return "";
            return s_LayerNames[layer];
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
