/*
 * ScriptableObject asset that picks a renderer, a material parameter type and a parameter name. It
 * passes them in that order to each new journal of MaterialParameterStateRecord, matching the
 * record's parameter indexes 0 to 2.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Tracks the parameter of a material from a renderer
    /// </summary>
    [CreateAssetMenu(fileName = "MaterialParameter", menuName = "ScriptableObjects/TrackInfo/MaterialParameter")]
    public class MaterialParameterTrackInfo : StateTrackInfo
    {
        public RendererType Target;
        public MaterialParameterType MaterialParameterType;
        public string ParameterName;

        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<MaterialParameterStateRecord>(gameObject, Target, MaterialParameterType, ParameterName);
        }
    }
}
