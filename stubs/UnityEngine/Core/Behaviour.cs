// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (m_GameObject != null && m_GameObject.IsLive)
                {
                    if (value)
                    {
                        Engine.Enable(this);
                    }
                    else
                    {
                        Engine.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
