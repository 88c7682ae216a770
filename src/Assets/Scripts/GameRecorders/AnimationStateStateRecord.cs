/*
 * Records the current state of every layer of an Animator as a short name hash and a normalized
 * time, and restores each layer by playing that state at that time. The list index is the layer
 * index in both capture and playback. Two records are equal when they have the same layer count
 * and the same state hash on every layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the last animation played on an Animator
    /// </summary>
    [RecordOnlyIfActive]
    internal class AnimationStateStateRecord : StateRecord
    {
        /// <summary>
        /// Copy of the two AnimatorStateInfo fields that playback needs.
        /// </summary>
        private struct AnimationStateInfo
        {
            public int NameHash;
            public float NormalizedTime;

            public AnimationStateInfo(AnimatorStateInfo animatorStateInfo)
            {
                NameHash = animatorStateInfo.shortNameHash;
                NormalizedTime = animatorStateInfo.normalizedTime;
            }
        }

        List<AnimationStateInfo> _stateInfos;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            Animator animator = gameObject.GetComponent<Animator>();
            _stateInfos = new List<AnimationStateInfo>();
            // One entry per layer, in layer order; an Animator with zero layers gives an empty
            // list.
            for(int i = 0; i < animator.layerCount; i++)
            {
                var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(i);
                _stateInfos.Add(new AnimationStateInfo(animatorStateInfo));
            }
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            Animator animator = gameObject.GetComponent<Animator>();
            int layer = 0;
            foreach(var stateInfo in _stateInfos)
            {
                // Play the state with the correct normalized time
                animator.Play(stateInfo.NameHash, layer, stateInfo.NormalizedTime);
                // The counter advances with the list, so entry i is played on layer i.
                layer++;
            }
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] _additionalsParams)
        {
            AnimationStateStateRecord other = (AnimationStateStateRecord)stateRecord;

            if(_stateInfos.Count != other._stateInfos.Count)
                return false;

            for(int i = 0; i < _stateInfos.Count; i++)
            {
                // Only NameHash is compared; for example, the same state at 0.2 and at 0.7
                // normalized time is equal, so time passing inside one state makes no new record.
                if(_stateInfos[i].NameHash != other._stateInfos[i].NameHash)
                    return false;
            }

            return true;
        }

        public override string InternalToDebugString()
        {
            string debugString = "";
            int layer = 0;
            foreach(var stateInfo in _stateInfos)
            {
                // Each layer starts on a new line, so the string begins with a line break.
                debugString += string.Format("{0}Layer: {1}. Name hash:{2}. Normalizer Time: {3}", Environment.NewLine, layer, stateInfo.NameHash, stateInfo.NormalizedTime);
                layer++;
            }
            return debugString;
        }
    }
}
