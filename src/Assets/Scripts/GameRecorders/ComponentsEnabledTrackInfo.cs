using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track enable state of components on an object
    /// </summary>
    [CreateAssetMenu(fileName = "ComponentEnabled", menuName = "ScriptableObjects/TrackInfo/ComponentEnabled")]
    public class ComponentsEnabledTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<ComponentsEnableStateRecord>(gameObject);
        }
    }
}
