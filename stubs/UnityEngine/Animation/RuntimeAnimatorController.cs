// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): the controller an Animator plays.
// Unity's editor builds it; here it is described in code: parameters, layers, and states with their clip and behaviours.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string Name;
            public int Layer;
            public AnimationClip Clip;
            public StateMachineBehaviour[] Behaviours;
            public int ShortNameHash;
            public int FullPathHash;

            // A state without a clip lasts one second, as an empty state does in Unity.
            public float Length => Clip != null && Clip.length > 0f ? Clip.length : 1f;
        }

        internal readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
        internal readonly List<string> m_Layers = new List<string> { "Base Layer" };
        internal readonly List<State> m_States = new List<State>();

        public AnimationClip[] animationClips => m_States.Where(s => s.Clip != null).Select(s => s.Clip).Distinct().ToArray();

        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            AddParameter(new AnimatorControllerParameter { name = name, type = type });
        }

        public void AddParameter(AnimatorControllerParameter parameter)
        {
            m_Parameters.Add(parameter);
        }

        // The first state added to a layer is its default state.
        public void AddState(string name, AnimationClip clip = null, int layer = 0, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new State
            {
                Name = name,
                Layer = layer,
                Clip = clip,
                Behaviours = behaviours ?? new StateMachineBehaviour[0],
                ShortNameHash = Animator.StringToHash(name),
                FullPathHash = Animator.StringToHash(m_Layers[layer] + "." + name)
            });
        }
    }
}
