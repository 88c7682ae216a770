// Stand-in for UnityEngine.InputSystem.InputActionReference (Input System): an asset that names an action of an InputActionAsset.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        [SerializeField] private InputActionAsset m_Asset;
        [SerializeField] private string m_ActionId;
        private InputAction _action;

        public InputAction action
        {
            get
            {
                if (_action == null && m_Asset != null && m_ActionId != null)
                {
                    _action = m_Asset.FindAction(m_ActionId);
                }
                return _action;
            }
        }

        public static InputActionReference Create(InputAction action)
        {
            if (action == null)
            {
                return null;
            }
            InputActionReference reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public void Set(InputAction action)
        {
            if (action == null)
            {
                m_Asset = null;
                m_ActionId = null;
                _action = null;
                return;
            }
            m_Asset = action.actionMap?.asset;
            m_ActionId = action.id.ToString();
            _action = action;
            name = action.actionMap != null ? $"{action.actionMap.name}/{action.name}" : action.name;
        }

        public override string ToString() => action != null ? $"{m_Asset?.name}:{action}" : base.ToString();
    }
}
