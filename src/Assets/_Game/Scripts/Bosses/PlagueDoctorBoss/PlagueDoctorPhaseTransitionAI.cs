/*
 * Boss attack that turns the first phase's near-death into the second phase. It starts once health
 * is 1 or less: the second room appears, library objects split, the music and fight camera stop,
 * and the boss walks to a target point. On arrival it becomes intangible, shows _cuveGameObject
 * and spins while waiting for all heroes to enter the second room. Three seconds after that, it
 * swaps in the phase-two attacks, music and camera, raises and refills health, and ends. _state
 * keeps these steps in order.
 */
using System.Linq;
using UnityEngine;

public class PlagueDoctorPhaseTransitionAI : BossAttackAI<PlagueDoctor>
{
    [SerializeField]
    private BossRoom _bossRoom;
    [Header("End Phase 1")]
    [SerializeField]
    private GameObject _room2;
    [SerializeField]
    private Transform _targetPosition;
    [SerializeField]
    private MeshSplitter[] _objectsToSlice;
    [SerializeField]
    private AudioClip _libraryBreakWoodSound;
    [SerializeField]
    private AudioClip _firtDeathSound;

    [Header("Transition Phase 1 -> 2")]
    [SerializeField]
    private ParticleSystemWrapper _poisonSmokeParticle;
    [SerializeField]
    private GameObject _cuveGameObject;

    [Header("Start Phase 2")]
    [SerializeField]
    private AudioClip _room2Music;
    [SerializeField]
    private HeroDetector _secondRoomDetector;
    [SerializeField]
    private GameObjectsActiver _onSecondPhaseStarted;
    [SerializeField]
    private BossAttackAI<PlagueDoctor>[] _newAttacks;
    [SerializeField]
    private ParticleSystemWrapper _phase2OnBossEffect;
    [SerializeField]
    private float _healthMultiplier = 2;
    [SerializeField]
    private AudioClip _destroyCuveSound;
    [SerializeField]
    private AudioClip _bossOutOfCuveVoice;

    [Header("P2 Fight Camera Parameters")]
    [SerializeField]
    private float _camOrthoSize = 3f;
    [SerializeField]
    private Transform _camPositionToFolow;

    private State _state;

    private float _startTime;

    protected override void Start()
    {
        base.Awake();

        _secondRoomDetector.OnAllHeroesIn += OnAllHeroesIn;

        // Level generation hides the second room, so it stays hidden until StartAI shows it.
        if (Globals.Instance.CurrentLevel)
            Globals.Instance.CurrentLevel.OnLevelGenerated += OnLevelGenerated;
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_secondRoomDetector)
            _secondRoomDetector.OnAllHeroesIn -= OnAllHeroesIn;

        if (Globals.Instance && Globals.Instance.CurrentLevel)
            Globals.Instance.CurrentLevel.OnLevelGenerated -= OnLevelGenerated;
    }

    private void OnAllHeroesIn()
    {
        // Only the first call after arrival goes on. Both the detector event and the arrival check
        // in RunningUpdate can call this, and later calls see WaitOK and return.
        if (_state != State.WaitHeroes)
            return;

        _state = State.WaitOK;

        _phase2OnBossEffect.Play();

        _onSecondPhaseStarted.Apply();

        CoroutineUtils.StartCoroutineDoAfterXSec(this, 3f, () =>
        {
            //All time to the player to read 
            _boss.SetAttacks(_newAttacks);
            _bossRoom.SetMusic(_room2Music);
            // Example: a maximum of 100 with the default multiplier of 2 becomes 200, and the next
            // line heals by the new maximum to fill it.
            _boss.Health.SetMaximumHealth(_boss.Health.MaxHealth * _healthMultiplier);
            _boss.Health.AddLife(_boss.Health.MaxHealth, true, "");
            //We need to kill the boss to finish it: It cannot kill itself in the transition
            _boss.Health.SetMinimalHealth(0f);
            _boss.Collider.enabled = true;

            //Play sounds:
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_destroyCuveSound, transform.position);
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_bossOutOfCuveVoice, transform.position);

            //Split cuve
            _cuveGameObject.GetComponent<Collider>().enabled = false;
            _cuveGameObject.GetComponent<MeshSplitter>().Split();

            //Shake camera
            Globals.Instance.CameraShaker?.Shake(3f, 2f);

            //Smoke effect on boss
            _poisonSmokeParticle.Emit(new ParticleSystem.EmitParams
            {
                position = transform.position
            }, 100);
            // The 100 particles are emitted in one burst at the boss, and then the smoke started
            // on arrival is stopped.
            _poisonSmokeParticle.Stop();

            //Camera to fight P2
            _bossRoom.SetBossFightCameraParameters(_camPositionToFolow, _camOrthoSize);
            _bossRoom.StartBossFightCamera();

            SetFinished();
        });
    }

    public override bool NeedToBeStarted()
    {
        // The attack becomes startable once health is down to 1 or less; GetStartPriority then
        // returns 1, and null otherwise.
        return _boss.Health.CurrentHealth <= 1f;
    }

    public override int? GetStartPriority()
    {
        if (!NeedToBeStarted())
            return null;

        return 1;
    }

    protected override void SetFinished()
    {
        base.SetFinished();
    }

    public override void StartAI()
    {
        base.StartAI();

        _state = State.Walk;

        //1. Step display second room
        _room2.gameObject.SetActive(true);

        //2. Break all library elements
        foreach (var s in _objectsToSlice)
        {
            s.Split();
        }

        _bossRoom.SetMusic(null);

        _bossRoom.StopBossFightCamera();

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_firtDeathSound, transform.position);
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_libraryBreakWoodSound, _objectsToSlice.First().transform.position);

        //3. Transport boss to destination
        Vector3? positionIfValid = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(transform.position, 0.5f, 0.5f);
        if (positionIfValid != null)
            _boss.transform.position = (Vector3)positionIfValid;

        //4. Walk
        _boss.SetNavMeshAgentDestination(_targetPosition.transform.position);
        _boss.ShakeGamepadSpecialPhase();

        _startTime = Time.time;
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        if (_state == State.Walk)
        {
            // Fallback: after 10 seconds of walking the boss is placed on the target, and the
            // arrival check below detects this in the same update.
            if (Time.time - _startTime > 10f)
            {
                Debug.LogWarning("Teleport to target position");
                _boss.transform.position = _targetPosition.position;
            }


            // Arrival means being within 0.1 units of the target point.
            if ((_boss.transform.position - _targetPosition.position).magnitude < 0.1f)
            {
                _state = State.WaitHeroes;
                _boss.SetNavMeshAgentEnabled(false);
                _boss.Collider.enabled = false;

                //5. disable hitbox + spawn cuve
                _cuveGameObject.gameObject.SetActive(true);
                // Reparents _cuveGameObject to this object's parent, so it no longer follows this
                // object's transform.
                _cuveGameObject.gameObject.transform.SetParent(transform.parent);
                _poisonSmokeParticle.Play();

                // If all heroes were already inside, any earlier OnAllHeroesIn call was ignored by
                // the state check, so it is called here directly.
                if (_secondRoomDetector.HeroesState == HeroDetector.State.AllHeroes)
                    OnAllHeroesIn();
            }
            else
            {
                //5. Look direction
                _boss.Rotationable.LookAt(_boss.transform.position + _boss.GetNavMeshAgentVelocity());
                _boss.Movable.UpdateAnimatorVariables(_boss.GetNavMeshAgentVelocity());
            }
        }
        else if (_state == State.WaitHeroes || _state == State.WaitOK)
        {
            // Spins at 30 degrees per second while waiting.
            _boss.transform.Rotate(Vector3.up, Time.deltaTime * 30);
        }
    }

    private void OnLevelGenerated()
    {
        _room2.gameObject.SetActive(false);
    }

    private enum State
    {
        Walk,
        WaitHeroes,
        WaitOK,
        Start,
    }
}
