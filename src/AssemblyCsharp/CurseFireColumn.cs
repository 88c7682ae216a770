/*
 * Every 20 to 30 seconds by default, spawns one fire column per living hero at that hero's ground
 * position and sets the hero as its target.
 */
using UnityEngine;

public class CurseFireColumn : Curse
{
    [SerializeField] float _timeBetweenInvokes = 20f;
    [SerializeField] float _maxRandomDelta = 10f;
    [SerializeField] GameObject _fireColumnPrefab;

    private float _time;
    
    void Start()
    {
        ResetTime();
    }

    private void ResetTime()
    {
        // With the defaults, 20 plus a random 0 to 10 gives a wait of 20 to 30 seconds.
        _time = _timeBetweenInvokes + Random.Range(0f, _maxRandomDelta);
    }

    void Update()
    {
        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            // The timer is reset before spawning, so it restarts even when no hero is alive.
            ResetTime();
            foreach (var hero in Globals.Instance.GetAliveHeroes())
            {
                Debug.Log("Instanciating fire column for hero "+hero.name);
                var instance = GameObjectFactory.Instantiate(_fireColumnPrefab, hero.transform.position.WithY(0f), hero.transform.rotation ,Globals.Instance.CurrentLevel.NoRoomParent).GetComponent<FireColumnCurseObject>();
                instance.SetTarget(hero);
            }
        }
    }
}
