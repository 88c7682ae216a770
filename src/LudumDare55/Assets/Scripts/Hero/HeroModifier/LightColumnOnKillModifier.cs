/*
 * On a kill or assist, may spawn a damaging light column where the victim stood, with at most one
 * column alive at a time.
 */
using UnityEngine;

public class LightColumnOnKillModifier : HeroModifier
{
    [SerializeField]
    private float _chanceToProc = 0.1f;

    public float ChanceToProc => _chanceToProc;

    [SerializeField]
    private GameObject _lightColumnPrefab;

    private GameObject _instanciatedColumn;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.KillAndAssistCollecter.OnKillOrAssist += OnKillOrAssist;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_hero)
        {
            _hero.KillAndAssistCollecter.OnKillOrAssist -= OnKillOrAssist;
        }
    }

    private void OnKillOrAssist(GameObject killed)
    {
        if (_instanciatedColumn)
        {
            return; // One at a time
        }
        
        // Random.value lies between 0 and 1, so a chance of 0.1 lets about one kill in ten proc.
        if(Random.value > _chanceToProc)
        {
            return; // Did not proc
        }
        // Proc
        _instanciatedColumn = GameObjectFactory.Instantiate(_lightColumnPrefab, killed.transform.position.WithY(0), Quaternion.identity, Globals.Instance.CurrentLevel.NoRoomParent);
        // The column deals damage through the hero's stats container and takes the hero's color.
        // It lives under the level's no-room parent, not under a room.
        _instanciatedColumn.GetComponent<DamagePerSecondCollider>().StatsContainer = _hero.StatsContainer;
        _instanciatedColumn.GetComponent<ColorInfo>().Data = _hero.GetColorInfoData();
    }
}
