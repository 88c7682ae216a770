/*
 * Places and animates one hero model in the debrief scene for the player slot in _playerIndex. On
 * Awake it hides itself when no hero exists for that slot. Otherwise it shifts along x by 0.25 per
 * crown-point rank and, once CloneHeroModel reports the model cloned, sets an animator trigger
 * chosen from death state and rank.
 */
using HeroGlobalLevels;
using System.Linq;
using UnityEngine;

public class DebriefHeroModel : MonoBehaviour
{
    [SerializeField] private AnimatorWrapper _animatorWrapper;
    [SerializeField] private int _playerIndex;
    private Hero _hero;
    private int _rank;

    private void Awake()
    {
        if (_playerIndex >= Globals.Instance.GetAllHeroes().Count())
        {
            this.gameObject.SetActive(false);
            return;
        }

        _hero = Globals.Instance.GetAllHeroes().ToArray()[_playerIndex];

        _rank = Globals.Instance.CurrentLevel.HeroRankHandler.GetHeroesOrderedByRankWithCrownPoints().IndexOf(_hero);

        const float distanceBetweenHeroByRank = 0.25f;
        // Rank 0 stays in place and rank 2 moves 0.5 along x.
        var toAdd = new Vector3(1f * distanceBetweenHeroByRank, 0, 0) * _rank;

        Debug.Log($"{_playerIndex} - Apply {toAdd} for rank {_rank}");
        transform.position += toAdd;

        var cloner = GetComponent<CloneHeroModel>();
        if (cloner.ModelCloned)
        {
            PlayAnimation();
        }
        else
        {
            cloner.OnModelCloned += PlayAnimation;
        }
    }

    private void PlayAnimation()
    {
        // Death is checked first, so a dead last-ranked hero gets DeadNormal, not Loser.
        if (_hero.IsDead())
        {
            if (_rank == 0)
            {
                SetAnimationTrigger("DeadWinner");
                return;
            }

            SetAnimationTrigger("DeadNormal");
        }
        else
        {
            if (_rank == 0)
            {
                // The integer Range excludes 12, so the trigger is one of Winner0 to Winner11;
                // only indices 2 and 6 also set a fixed y position.
                int randomIndex = UnityEngine.Random.Range(0, 12);

                if (randomIndex == 2)
                {
                    transform.position = transform.position.WithY(-0.094f);
                }
                else if (randomIndex == 6)
                {
                    transform.position = transform.position.WithY(-0.1081f);
                }

                SetAnimationTrigger($"Winner{randomIndex}");
                return;
            }

            // With a single hero, rank 0 is both first and last and takes the winner branch, so
            // Loser never applies.
            if (_rank == Globals.Instance.GetAllHeroes().Count() - 1)
            {
                SetAnimationTrigger("Loser");
                return;
            }

            SetAnimationTrigger("Normal");
        }
    }

    private void SetAnimationTrigger(string name)
    {
        Debug.Log(gameObject.GetFullPath() + " - Set Trigger " + name);

        _animatorWrapper.SetTrigger(name, true);
    }
}
