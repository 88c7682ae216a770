using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the material of a renderer
    /// </summary>
    [CreateAssetMenu(fileName = "MeshMaterial", menuName = "ScriptableObjects/TrackInfo/MeshMaterial")]
    public class MaterialTrackInfo : StateTrackInfo
    {
        public RendererType Target;

        /// <summary>
        /// Target is the only record parameter and is read back as RendererType.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<MaterialStateRecord>(gameObject, Target);
        }
    }
}
