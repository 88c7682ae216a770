using System.Linq;
using UnityEngine;

public class ResetAllTriggers : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears every trigger on entering the state, so a trigger set earlier cannot fire a later
        // transition out of it.
        foreach (AnimatorControllerParameter parameter in animator.parameters.Where(parameter => parameter.type == AnimatorControllerParameterType.Trigger))
        {
            animator.ResetTrigger(parameter.name);
        }
    }
}
