/*
 * Each frame, turns the robot on the horizontal plane only to face the nearest living hero. Other
 * code can fire animator triggers by name.
 */
using UnityEngine;

public class TutorialMikeRobot : MonoBehaviour
{
    [SerializeField]
    private AnimatorWrapper _animator;

    [SerializeField]
    public bool LookAtHeroWhenAtDestination = true;

    void Update()
    {
        var hero = Globals.Instance.GetCloserAliveHero(this.transform.position);
        if (hero)
            transform.LookAtWithSameY(hero.transform);
    }

    public void SetAnimationTrigger(string name)
    {
        _animator.SetTrigger(name);
    }
}
