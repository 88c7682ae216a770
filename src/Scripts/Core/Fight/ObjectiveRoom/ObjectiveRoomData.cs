/*
 * Holds the clips for an objective room's start, win and loss, plus one prefab reference, all
 * read-only and created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ObjectiveRoomData", menuName = "ScriptableObjects/ObjectiveRoomData")]
public class ObjectiveRoomData : ScriptableObject
{
    [SerializeField] private AudioClip _startSound;

    [SerializeField] private AudioClip _winSound;

    [SerializeField] private AudioClip _lostSound;

    [SerializeField] private GameObject _forbidOutPrefab;

    public AudioClip StartSound => _startSound;
    public AudioClip WinSound => _winSound;
    public AudioClip LostSound => _lostSound;
    public GameObject ForbidOutPrefab => _forbidOutPrefab;
}
