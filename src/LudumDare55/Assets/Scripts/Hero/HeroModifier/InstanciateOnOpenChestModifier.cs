/*
 * Spawns a hero-colored prefab at the hero's feet each time the hero takes a chest that is not
 * open yet. Spawned objects are not tracked or destroyed here.
 */
using UnityEngine;

public class InstanciateOnOpenChestModifier : HeroModifier
{
    [SerializeField]
    private GameObject _toInstanciate;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.OnBeforeTakeableTaken += OnTake;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        if (_hero)
        {
            _hero.OnBeforeTakeableTaken -= OnTake;
        }
    }

    private void OnTake(ITakeable takeable)
    {
        // The handler runs before the take, so IsOpen still tells whether this take is the one
        // that opens the chest. Chests that are already open spawn nothing.
        if (takeable is Chest chest && !chest.IsOpen)
        {
            GameObject toTest = GameObjectFactory.Instantiate(_toInstanciate,
                                                              _hero.transform.position.WithY(0),
                                                              _hero.transform.rotation,
                                                              Globals.Instance.GetRoomTransformAtPosition(_hero.transform.position));
            if (toTest.TryGetComponent(out IHaveColor haveColor))
            {
                haveColor.SetColor(_hero.GetColorInfoData());
            }
        }
    }
}
