/*
 * When enabled, moves the child transforms of the hero model picked in the selection panel under
 * this object, scaled by a ratio, and hands this animator the picked model's avatar. If the panel
 * is still waiting, the object destroys itself instead.
 */
using GameRecorders;
using UnityEngine;
using UnityEngine.Serialization;

namespace IntroCinematic
{
    public class TakeSelectedHeroModel : MonoBehaviour
    {
        [SerializeField]
        HeroSelectionPanel _selectionPanel;

        [SerializeField]
        Animator _animator;

        [SerializeField]
        float _scaleRatio = 1;

        void OnEnable()
        {
            // Clears children left from an earlier enable before new ones arrive.
            transform.DestroyAllChildren(false);
            if(_selectionPanel.IsWaiting)
            {
                Debug.Log($"No selection found on {_selectionPanel.name}. Kill myself.");
                GameObjectFactory.Destroy(gameObject, 0.0f);
                return;
            }
            HeroSelectableModel selectableModel = _selectionPanel.SelectableModel;
            selectableModel.SetSelected(false);
            Animator oldAnimator = selectableModel.GetAnimator();
            // The old animator stops driving the bones that are about to move.
            oldAnimator.enabled = false;
            foreach(Transform child in selectableModel.Model.transform.GetChildren(true).CloneCollection())
            {
                Vector3 oldPos = child.transform.localPosition;
                // SetParent keeps world position by default, so the saved local offset is restored
                // afterwards.
                child.SetParent(transform);
                child.transform.localScale *= _scaleRatio;
                child.transform.localPosition = oldPos;
            }

            //Avatar are buggy because attachments are on different hierarchy parent.
            //We need to change the avatar...
            Avatar wantedAvatar = oldAnimator.avatar;
            // Reassigning an identical avatar changes nothing, so it is cleared now and set again
            // at frame end to rebind to the moved children.
            if(_animator.avatar == wantedAvatar)
            {
                _animator.avatar = null;
                CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, () =>
                {
                    _animator.avatar = wantedAvatar;
                });
                return;
            }
            _animator.avatar = wantedAvatar;
        }
    }
}
