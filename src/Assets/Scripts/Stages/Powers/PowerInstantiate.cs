/*
 * Power whose effect is spawning a prefab in front of its holder. InstantiatePower computes the
 * spawn pose and places the result under the level's no-room parent. It then hands the instance
 * its power parent, the parent's colors and the parent's stats container. Last, it lets each
 * attached PowerModifier alter the spawned object. Because modifiers run after the parent is set,
 * they can read PowerParent from the instance.
 */
using UnityEngine;

public class PowerInstantiate : Power
{
    [SerializeField] private GameObject _prefabToInstanciate;
    [SerializeField] private Vector3 _offset;
    public GameObject PrefabToInstanciate => _prefabToInstanciate;
    protected virtual GameObject InstantiatePower()
    {
        // Keeps the vector OnlyY returns for the prefab's own position, so the prefab's authored
        // height is preserved at the spawn point.
        Vector3 realzOffsetFromPower = _prefabToInstanciate.transform.position.OnlyY();
        // _offset is rotated by the power's facing, so a forward offset follows the direction the
        // power faces.
        var position = transform.position + realzOffsetFromPower + transform.rotation * _offset;
        var rotation = transform.rotation;
        var result = GameObjectFactory.Instantiate(_prefabToInstanciate, position, rotation, Globals.Instance.CurrentLevel.NoRoomParent);
        if(result.TryGetComponent<IPowerInstance>(out var power))
        {
            power.SetPowerParent(Parent);
        }
        // Colors come from the power's parent, and every IHaveColor component on the instance
        // receives them, not just the first.
        if(_parent.TryGetComponent<ColorInfo>(out var colorInfo))
        {
            foreach (var hauveColor in result.GetComponents<IHaveColor>())
            {
                hauveColor.SetColor(colorInfo.Data);
            }
        }
        if (_parent.TryGetComponent<Stats.IGetableStatsContainer>(out var getableStats) 
            && result.TryGetComponent<Stats.ISetableStatsContainer>(out var statsContainer))
        {
            // The instance shares the parent's stats container object, rather than receiving its
            // own.
            statsContainer.StatsContainer = getableStats.StatsContainer;
        }
        foreach (var modifier in _powerModifiers)
            modifier.OnInstanciate(result);
        return result;
    }
    protected override void InternalApply()
    {
        InstantiatePower();
    }
}
