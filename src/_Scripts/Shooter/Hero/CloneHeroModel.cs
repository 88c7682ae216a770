/*
 * Copies a hero's visual model under this object's animator, picking the hero by index from either
 * the player list or the medal-sorted list. Awake resolves the index and hides the local renderers
 * when no hero matches. Otherwise it moves the copied model's children under the animator, strips
 * guns and reassigns the avatar. ModelCloned and OnModelCloned signal when the avatar is in place,
 * which can be one frame after Awake.
 */
using EPOOutline;
using System;
using System.Linq;
using UnityEngine;

public class CloneHeroModel : MonoBehaviour
{
    [SerializeField] private IndexKind _indexKind;
    [SerializeField] private int _index;
    [SerializeField] private Animator _animator;
    [SerializeField] private Outlinable _outlinable;

    public bool ModelCloned { get; private set; }
    public event Action OnModelCloned;
    private void DisableMyModel()
    {
        foreach (SkinnedMeshRenderer renderer in _animator.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            renderer.enabled = false;
        }
        foreach (MeshRenderer renderer in _animator.GetComponentsInChildren<MeshRenderer>())
        {
            renderer.enabled = false;
        }
    }

    enum IndexKind
    {
        PlayerIndex,
        GameOverMedals,
    }
    public void Awake()
    {
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        // Negative values count back from the end: with 4 heroes, -1 becomes 3, while -4 becomes
        // 0, which is rejected and then falls out of range.
        if (_index < 0)
        {
            int oldIndex = _index;
            _index = heroes.Length + _index;
            Debug.Log($"Negative index: {oldIndex} changed to {_index}.");
            if (_index == 0)
            {
                Debug.Log("0 is protected => ignored.");
                _index = -1;
            }
        }

        // The bound comes from GetAllHeroes, checked before heroes may be replaced by the
        // medal-sorted list below.
        if (_index < 0 || _index >= heroes.Length)
        {
            Debug.Log($"Hero {_index} doesn't exists. Won't be shown.");
            DisableMyModel();
            return;
        }
        if (_indexKind != IndexKind.PlayerIndex)
        {
            heroes = Globals.Instance.GetHeroesSortedByMedals().ToArray();
        }
        heroes[_index].StoreWeapon();
        var heroModelReference = heroes[_index].Model;
        var heroAnimatorReference = heroModelReference.GetComponent<Animator>();
        Debug.Log($"Clone Hero model at {_index}. Original: {heroModelReference.GetFullPath()}, Target: {gameObject.GetFullPath()}");
        // Old children are cleared first so repeated clones don't pile up. The copy's children are
        // then moved up a level, leaving the empty copy root to be destroyed.
        _animator.transform.DestroyAllChildren();
        var copy = GameObjectFactory.Instantiate(heroModelReference, _animator.transform);
        copy.transform.position = transform.position;
        copy.transform.localScale = Vector3.one;
        //reverse iteration, otherwise SetParent break the foreach
        foreach (Transform child in copy.transform.GetChildrenFromTheEnd(true))
        {
            child.SetParent(_animator.transform);
        }
        GameObjectFactory.Destroy(_animator.GetComponentInChildren<Gun>());
        GameObjectFactory.Destroy(_animator.GetComponentInChildren<ContinuousGun>());
        GameObjectFactory.Destroy(copy);

        //We unbind to rebind, to force reset.
        Avatar wantedAvatar = heroAnimatorReference.avatar;
        // When the avatar would not change, it is cleared now and set again at end of frame.
        // ModelCloned stays false until then.
        if (_animator.avatar == wantedAvatar || _animator.avatar == null)
        {
            Debug.Log($"Wanted avatar is the same as the animator avatar.");
            _animator.avatar = null;
            this.StartCoroutineDoAtTheEndOfFrame(() =>
            {
                _animator.avatar = wantedAvatar;
                SetModelCloned();
            });
        }
        else
        {
            _animator.avatar = wantedAvatar;
            SetModelCloned();
        }
        if (_outlinable)
        {
            _outlinable.OutlineParameters.Color = heroes[_index].Outlinable.OutlineParameters.Color;
            _outlinable.AddAllChildRenderersToRenderingList(RenderersAddingMode.SkinnedMeshRenderer);
        }
    }

    private void SetModelCloned()
    {
        Debug.Log($"{_index} : Model cloned finalized.");
        ModelCloned = true;
        OnModelCloned?.Invoke();
    }
}
