/*
 * Every _refreshTime seconds, asks Globals to reparent this object to the room at its position.
 */
using UnityEngine;

[RequireComponent(typeof(DestroyIfUnderY))]
[DisallowMultipleComponent]
public class StayInCorrectRoom : MonoBehaviour
{
    [SerializeField]
    [ReadOnlyField]
    private float _time;

    [SerializeField]
    private float _refreshTime = 1;

    private void Awake()
    {
        // The random start phase spreads reparenting of many instances over different frames.
        _time = UnityEngine.Random.Range(0, _refreshTime);
    }

    public void PutInCorrectParent()
    {
        Globals.Instance.ChangeParentForRoomAtPosition(transform, null);
    }

    private void Update()
    {
        _time += Time.deltaTime;
        if(_time > _refreshTime)
        {
            _time = 0;
            PutInCorrectParent();
        }
    }
}
