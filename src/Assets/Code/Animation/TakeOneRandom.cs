/*
 * In Awake, picks one target from a list by weighted lottery, activates it and deactivates the
 * rest, optionally destroying them. Each entry's Chance becomes its weight in a
 * ToActivateWeightedInput, and LotteryWeightManager chooses among these with a fresh
 * System.Random. Editor buttons run the pick by hand without destroying anything. They can also
 * refill the list with one entry per child at chance 1.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TakeOneRandom : MonoBehaviour
{
    [Serializable]
    private class ToActivate
    {
        public GameObject Target;
        public float Chance = 1f;
    }

    /// <summary>
    /// Adapter that carries a list entry's target with its Chance as the lottery weight.
    /// </summary>
    private class ToActivateWeightedInput : WeightedInput
    {
        public GameObject ToActivate;

        protected override WeightedInput CreateNewInstance()
        {
            throw new NotImplementedException();
        }

        protected override void InitializeClone(WeightedInput other)
        {
        }

        public ToActivateWeightedInput(ToActivate toActivate)
        {
            Weight = toActivate.Chance;
            ToActivate = toActivate.Target;
        }
    }

    [SerializeField]
    private List<ToActivate> _toActivates;
    [SerializeField]
    private bool _destroyNonTaken;

    private void Awake()
    {
        TryTakeOne(_destroyNonTaken);
    }


    [Button]
    private void TryTakeOne(bool destroyNonTaken = false)
    {
        LotteryWeightManager<ToActivateWeightedInput> lotteryWeightManager = new(_toActivates.Select(a => new ToActivateWeightedInput(a)));
        ToActivateWeightedInput chosen = lotteryWeightManager.ChoseInput(new System.Random());

        foreach(ToActivate toActivate in _toActivates)
        {
            if (toActivate.Target)
            {
                // Entries are matched by target reference, so a target listed twice gets the same
                // state from both entries; null targets are skipped.
                bool isChosen = toActivate.Target == chosen.ToActivate;
                toActivate.Target.SetActive(isChosen);
                
                if (destroyNonTaken && !isChosen)
                {
                    GameObjectFactory.Destroy(toActivate.Target);
                }
            }
        }
    }

    [Button]
    private void InitWithChildren()
    {
        _toActivates = new List<ToActivate>();
        foreach (Transform t in this.transform.GetChildren(true))
        {
            _toActivates.Add(new ToActivate
            {
                Target = t.gameObject,
                Chance = 1f
            });
        }
    }
}
