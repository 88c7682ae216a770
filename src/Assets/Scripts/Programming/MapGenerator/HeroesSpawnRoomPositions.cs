/*
 * Exposes the world positions of a serialized array of transforms, one by index or all as a
 * sequence. When the object is selected, it draws half-transparent blue spheres at them in the
 * editor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGenerator
{
    public class HeroesSpawnRoomPositions : MonoBehaviour
    {
        [SerializeField] private Transform[] _positions;

        public Vector3 GetPosition(int index)
        {
            return _positions[index].position;
        }

        public IEnumerable<Vector3> GetPositions()
        {
            // Lazy: positions are read when the sequence is enumerated, not when it is returned.
            return _positions.Select(p => p.position);
        }

        private void OnDrawGizmosSelected()
        {
            if (_positions == null)
            {
                return;
            }

            Gizmos.color = ColorUtils.CloneWithAlpha(Color.blue, 0.5f);
            for (int i = 0; i < _positions.Length; i++)
            {
                Gizmos.DrawSphere(_positions[i].position, 0.1f);
            }
        }
    }
}
