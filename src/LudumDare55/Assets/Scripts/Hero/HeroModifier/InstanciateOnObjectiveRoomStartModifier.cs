/*
 * Spawns a prefab at the hero's ground position when any objective room starts, and tints it with
 * the hero's color if it supports that. It destroys the prefab when any objective room finishes.
 */
using ObjectiveRooms;
using UnityEngine;

public class InstanciateOnObjectiveRoomStartModifier : HeroModifier
{
    [SerializeField]
    private GameObject _toInstanciate;
    private GameObject _instanciated = null;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        ObjectiveRoom.AllOnStarted += OnStartObjectiveRoom;
        ObjectiveRoom.AllOnFinished += OnFinishObjectiveRoom;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_instanciated)
        {
            Destroy(_instanciated);
        }
        // The room events are static, so they would keep calling this component after its
        // destruction unless removed here.
        ObjectiveRoom.AllOnStarted -= OnStartObjectiveRoom;
        ObjectiveRoom.AllOnFinished -= OnFinishObjectiveRoom;
    }

    private void OnStartObjectiveRoom(ObjectiveRoom a)
    {
        // The prefab is parented to the room that contains the hero, with Y forced to 0.
        _instanciated = GameObjectFactory.Instantiate(_toInstanciate,
                                                      _hero.transform.position.WithY(0),
                                                      _hero.transform.rotation,
                                                      Globals.Instance.GetRoomTransformAtPosition(_hero.transform.position));
        if (_instanciated.TryGetComponent(out IHaveColor haveColor))
        {
            haveColor.SetColor(_hero.GetColorInfoData());
        }
    }

    private void OnFinishObjectiveRoom(ObjectiveRoom room)
    {
        Destroy(_instanciated);
        _instanciated = null;
    }
}
