/*
 * Records one enabled flag per component of a GameObject, in GetComponents order, and reapplies
 * the flags by index. Renderers and MonoBehaviours report and take their enabled flag. Transform
 * always reads as enabled and is ignored when applying. Any other type is logged as an error and
 * reads as enabled. Playback therefore expects the same components in the same order as at
 * capture.
 */
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track enable state of components on an object
    /// </summary>
    [RecordOnlyIfActive]
    internal class ComponentsEnableStateRecord : StateRecord
    {
        /// <summary>
        /// Flag i belongs to the i-th component that GetComponents returned at capture time.
        /// </summary>
        private bool[] _enabled;

        /// <summary>
        /// Return if the component is enabled
        /// </summary>
        private bool IsEnabled(Component c)
        {
            // Renderer is tested first, then MonoBehaviour and Transform; any other type, a
            // Collider for instance, reaches the error branch.
            if(c is Renderer r)
                return r.enabled;
            else if(c is MonoBehaviour mb)
                return mb.enabled;
            else if(c is Transform t)
                return true;
            else
            {
                GameRecorderLogger.Error($"Unknown/Not handle type: {c.GetType()}");
                return true;
            }
        }

        /// <summary>
        /// Set component as enabled or not
        /// </summary>
        private void SetEnabled(Component c, bool enabled)
        {
            if(c is Renderer r)
                r.enabled = enabled;
            else if(c is MonoBehaviour mb)
                mb.enabled = enabled;
            else if(c is Transform)
            {
                //Don't care about transform :)> just ignore it.
            }
            else
                GameRecorderLogger.Error($"Unknown/Not handle type: {c.GetType()}");
        }

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            Component[] components = gameObject.GetComponents<Component>();
            _enabled = components.Select(c => IsEnabled(c)).ToArray();
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            Component[] components = gameObject.GetComponents<Component>();
            // The loop runs over the stored flags, not over the current components.
            for (int i = 0; i < _enabled.Length; i++)
            {
                SetEnabled(components[i], _enabled[i]);
            }
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            ComponentsEnableStateRecord other = (ComponentsEnableStateRecord)stateRecord;

            // Records with different component counts are never equal, whatever their flags.
            if(_enabled.Length != other._enabled.Length)
                return false;

            for (int i = 0; i < _enabled.Length; i++)
            {
                if(_enabled[i] != other._enabled[i])
                    return false;
            }

            return true;
        }

        public override string InternalToDebugString()
        {
            // Example output for three components: "enabled: True,True,False".
            return "enabled: " + string.Join( ",", _enabled.Select(e => e));
        }
    }
}
