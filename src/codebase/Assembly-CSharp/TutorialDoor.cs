/*
 * Animates a two-part door open and shut with DOTween. Each move plays a sound, toggles a blocking
 * collider and an optional nav-mesh obstacle, and plays optional smoke. Awake records the start
 * positions that Close returns to. Each move first kills the running tweens, so only one pair
 * drives the doors.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;

public class TutorialDoor : MonoBehaviour
{
    [SerializeField] private GameObject _bottomDoor;
    [SerializeField] private GameObject _topDoor;
    [SerializeField] private AudioClip _openSound;
    [SerializeField] private Collider _toDisableOnOpen;
    [SerializeField] private NavMeshObstacle _navMeshObstacle;
    [SerializeField] private ParticleSystem _smokeParticle;

    /// <summary>
    /// Captured in Awake, before any tween runs, so Close can restore them.
    /// </summary>
    private Vector3 _initialBottomPosition;
    private Vector3 _initialTopPosition;
    private Tween _bottomTween;
    private Tween _topTween;

    void Awake()
    {
        _initialBottomPosition = _bottomDoor.transform.position;
        _initialTopPosition = _topDoor.transform.position;
    }

    private void OnDestroy()
    {
        KillTweens();
    }

    private void KillTweens()
    {
        _bottomTween?.Kill();
        _topTween?.Kill();
        _bottomTween = null;
        _topTween = null;
    }
    
    [Button(enabledMode:EButtonEnableMode.Playmode)]
    public void Open()
    {
        // Killing first stops a half-finished tween from fighting the new one over the same
        // transforms.
        KillTweens();
        Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_openSound);
        // Targets come from the top door's current position. If it sits at y=3, the bottom slides
        // to y=2 and the top to y=3.25, both over 0.25 s.
        _bottomTween = _bottomDoor.transform.DOMove(_topDoor.transform.position - Vector3.up*1f, 0.25f);
        _topTween = _topDoor.transform.DOMove(_topDoor.transform.position + Vector3.up*0.25f, 0.25f);
        _toDisableOnOpen.enabled = false;
        if (_navMeshObstacle)
        {
            _navMeshObstacle.enabled = false;
        }
        if (_smokeParticle)
        {
            _smokeParticle.Play();
        }
    }
    
    [Button(enabledMode:EButtonEnableMode.Playmode)]
    public void Close()
    {
        KillTweens();
        Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_openSound);
        _bottomTween = _bottomDoor.transform.DOMove(_initialBottomPosition, 0.1f);
        _topTween = _topDoor.transform.DOMove(_initialTopPosition, 0.1f);
        _toDisableOnOpen.enabled = true;
        if (_navMeshObstacle)
        {
            _navMeshObstacle.enabled = true;
        }
        if (_smokeParticle)
        {
            _smokeParticle.Play();
        }
    }
}
