// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters and reads them back; the states don't transition
// by themselves: Play sets a layer's state, whose time then runs on the frame loop and whose behaviours are told.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private sealed class Layer
        {
            public RuntimeAnimatorController.State Current;
            public float NormalizedTime;
        }

        private static readonly List<Animator> s_Active = new List<Animator>();
        private static readonly uint[] s_CrcTable = MakeCrcTable();

        private RuntimeAnimatorController _controller;

        // What the values, layers and behaviour copies below were made for: the controller, and this animator (a clone remakes them).
        private RuntimeAnimatorController _boundController;
        private int _boundOwnerId;
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private Layer[] _layers = new Layer[0];
        private readonly Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> _behaviours =
            new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();

        static Animator()
        {
            Engine.Updated += AdvanceAll;
            Engine.ResetDone += s_Active.Clear;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set => _controller = value;
        }

        public Avatar avatar { get; set; }

        public bool keepAnimatorStateOnDisable { get; set; }

        public float speed { get; set; } = 1f;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Bind();
                return _controller == null ? new AnimatorControllerParameter[0] : _controller.m_Parameters.Select(p => p.Copy()).ToArray();
            }
        }

        public int layerCount
        {
            get
            {
                Bind();
                return _layers.Length;
            }
        }

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // Parameters
        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => (bool)Get(id, AnimatorControllerParameterType.Bool, false);

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => Set(id, AnimatorControllerParameterType.Bool, value);

        public float GetFloat(string name) => GetFloat(StringToHash(name));

        public float GetFloat(int id) => (float)Get(id, AnimatorControllerParameterType.Float, 0f);

        public void SetFloat(int id, float value) => Set(id, AnimatorControllerParameterType.Float, value);

        public int GetInteger(string name) => GetInteger(StringToHash(name));

        public int GetInteger(int id) => (int)Get(id, AnimatorControllerParameterType.Int, 0);

        public void SetInteger(int id, int value) => Set(id, AnimatorControllerParameterType.Int, value);

        // A trigger stays set until a transition uses it or it is reset; the stand-in has no transitions.
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, true);

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, false);

        private AnimatorControllerParameter FindParameter(int id, AnimatorControllerParameterType type)
        {
            Bind();
            AnimatorControllerParameter parameter = _controller?.m_Parameters.FirstOrDefault(p => p.nameHash == id);
            bool boolLike = type == AnimatorControllerParameterType.Bool || type == AnimatorControllerParameterType.Trigger;
            if (parameter == null)
            {
                Debug.LogWarning($"({name}) Animator: parameter with hash {id} does not exist.");
                return null;
            }
            bool parameterBoolLike = parameter.type == AnimatorControllerParameterType.Bool || parameter.type == AnimatorControllerParameterType.Trigger;
            if (parameter.type != type && !(boolLike && parameterBoolLike))
            {
                Debug.LogWarning($"({name}) Animator: parameter '{parameter.name}' is a {parameter.type}, not a {type}.");
                return null;
            }
            return parameter;
        }

        private object Get(int id, AnimatorControllerParameterType type, object fallback)
        {
            return FindParameter(id, type) != null && _values.TryGetValue(id, out object value) ? value : fallback;
        }

        private void Set(int id, AnimatorControllerParameterType type, object value)
        {
            if (FindParameter(id, type) != null)
            {
                _values[id] = value;
            }
        }

        // Goes to the state (short name or full path hash) at once: the old state's behaviours are told it is left, the new one's that it is entered.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Bind();
            RuntimeAnimatorController.State state = _controller?.m_States.FirstOrDefault(s =>
                (s.ShortNameHash == stateNameHash || s.FullPathHash == stateNameHash) && (layer < 0 || s.Layer == layer));
            if (state == null)
            {
                Debug.LogWarning($"({name}) Animator.Play: state with hash {stateNameHash} could not be found.");
                return;
            }
            Layer current = _layers[state.Layer];
            if (current.Current == state)
            {
                if (!float.IsNegativeInfinity(normalizedTime))
                {
                    current.NormalizedTime = normalizedTime;
                }
                return;
            }
            // Unity applies Play on the animator's next update, so state info read in the same
            // frame still shows the old state, and the behaviours are told then; here the switch
            // and the exit and enter calls all happen within this call.
            Enter(state.Layer, state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            if (layerIndex < 0 || layerIndex >= _layers.Length)
            {
                Debug.LogWarning($"({name}) Animator: invalid layer index {layerIndex}.");
                return default;
            }
            Layer layer = _layers[layerIndex];
            RuntimeAnimatorController.State state = layer.Current ?? DefaultState(layerIndex);
            return Info(state, layer.NormalizedTime);
        }

        private static AnimatorStateInfo Info(RuntimeAnimatorController.State state, float normalizedTime)
        {
            return state == null ? default : new AnimatorStateInfo(state.ShortNameHash, state.FullPathHash, normalizedTime, state.Length);
        }

        private RuntimeAnimatorController.State DefaultState(int layer) => _controller?.m_States.FirstOrDefault(s => s.Layer == layer);

        private void Enter(int layerIndex, RuntimeAnimatorController.State state, float normalizedTime)
        {
            Layer layer = _layers[layerIndex];
            RuntimeAnimatorController.State old = layer.Current;
            if (old != null)
            {
                AnimatorStateInfo oldInfo = Info(old, layer.NormalizedTime);
                foreach (StateMachineBehaviour behaviour in _behaviours[old])
                {
                    behaviour.OnStateExit(this, oldInfo, layerIndex);
                }
            }
            layer.Current = state;
            layer.NormalizedTime = normalizedTime;
            AnimatorStateInfo info = Info(state, normalizedTime);
            foreach (StateMachineBehaviour behaviour in _behaviours[state])
            {
                behaviour.OnStateEnter(this, info, layerIndex);
            }
        }

        // Makes the values, layers and behaviour copies for the controller, as Unity does when an Animator starts or its controller changes.
        private void Bind()
        {
            if (_boundController == _controller && _boundOwnerId == GetInstanceID())
            {
                return;
            }
            _boundController = _controller;
            _boundOwnerId = GetInstanceID();
            _values.Clear();
            _behaviours.Clear();
            if (_controller == null)
            {
                _layers = new Layer[0];
                return;
            }
            foreach (AnimatorControllerParameter parameter in _controller.m_Parameters)
            {
                _values[parameter.nameHash] = parameter.type switch
                {
                    AnimatorControllerParameterType.Float => parameter.defaultFloat,
                    AnimatorControllerParameterType.Int => parameter.defaultInt,
                    _ => (object)parameter.defaultBool
                };
            }
            _layers = _controller.m_Layers.Select(_ => new Layer()).ToArray();
            foreach (RuntimeAnimatorController.State state in _controller.m_States)
            {
                _behaviours[state] = state.Behaviours.Select(b => Instantiate(b)).ToArray();
            }
        }

        // Frame loop: each layer's state runs; a layer that has none yet enters its default state.
        internal override void OnEngineActivated()
        {
            if (enabled && !s_Active.Contains(this))
            {
                s_Active.Add(this);
            }
        }

        internal override void OnEngineDeactivated()
        {
            s_Active.Remove(this);
            if (!keepAnimatorStateOnDisable)
            {
                _boundController = null;
                _boundOwnerId = 0;
            }
        }

        private static void AdvanceAll()
        {
            foreach (Animator animator in s_Active.ToArray())
            {
                if (animator.m_Destroyed)
                {
                    s_Active.Remove(animator);
                    continue;
                }
                animator.Advance(Time.deltaTime * animator.speed);
            }
        }

        /// <summary>
        /// Only the state time and the behaviour calls advance: no clip is sampled, so no
        /// transform, bone or root motion changes, unlike Unity's Animator.
        /// </summary>
        private void Advance(float deltaTime)
        {
            Bind();
            for (int i = 0; i < _layers.Length; i++)
            {
                Layer layer = _layers[i];
                if (layer.Current == null)
                {
                    RuntimeAnimatorController.State initial = DefaultState(i);
                    if (initial != null)
                    {
                        Enter(i, initial, 0f);
                    }
                    continue;
                }
                RuntimeAnimatorController.State state = layer.Current;
                layer.NormalizedTime += deltaTime / state.Length;
                AnimatorStateInfo info = Info(state, layer.NormalizedTime);
                foreach (StateMachineBehaviour behaviour in _behaviours[state])
                {
                    behaviour.OnStateUpdate(this, info, i);
                }
            }
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
