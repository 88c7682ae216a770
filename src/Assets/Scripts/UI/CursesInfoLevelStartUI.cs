/*
 * Presents the current level's curses one after another as soon as the object wakes, then offers a
 * skip input. Each curse gets a CurseInfoUI immediately. An unscaled-time timer reveals each one
 * with a sound, one second after the previous one. A final timer one second after the last reveal
 * creates the input actions, shows the skip tooltip and listens for Skip, which hides the panel.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class CursesInfoLevelStartUI : MonoBehaviour
{
    [SerializeField] TweenEffectsPlayer _tweenEffectPlayer = default;
    [SerializeField] Transform _curseInfoParent;
    [SerializeField] GameObject _curseInfoUIPrefab;
    [SerializeField] AudioClip _soundOnCurseDisplay;
    [SerializeField] PlayerActions _playerAction;
    [SerializeField] TMP_Text _tooltipText;

    void Awake()
{
        var curses = Globals.Instance.CurrentLevel.CursesManager.InstanciatedCurses.ToArray();
        if (curses.Length == 0)
        {
            // The method does not return here, so the skip timer below is still scheduled even
            // when there are no curses.
            GameObjectFactory.Destroy(gameObject);
        }

        float delay = 1f;
        float timeTally = 0;

        // Reveal times accumulate. With three curses they appear at 1, 2 and 3 seconds, and skip
        // becomes available at 4 seconds.
        foreach (var curse in curses)
        {
            float currentTime = timeTally + delay;
            var go = GameObjectFactory.Instantiate(_curseInfoUIPrefab, _curseInfoParent);
            var curseInfoUI = go.GetComponent<CurseInfoUI>();
            curseInfoUI.Initialize(curse);

            CoroutineUtils.StartCoroutineDoAfterXSecUnscale(this, currentTime, () =>
            {
                GlobalSounds.Instance.UISounds.PlayImportantSound(_soundOnCurseDisplay);
                curseInfoUI.Display();
            });

            timeTally = currentTime;
        }

        CoroutineUtils.StartCoroutineDoAfterXSecUnscale(this, timeTally + delay, AllowSkip);
    }

    void OnDestroy()
    {
        _playerAction?.Dispose();
        _playerAction = null;
    }

    void OnDisable()
    {
        _playerAction?.Disable();
    }

    void AllowSkip()
    {
        _tweenEffectPlayer.DoAnimation("displayText");
        _playerAction = new PlayerActions();
        _playerAction.Cinematic.Skip.performed += OnSkipAsked;
        _playerAction.Enable();
        _tooltipText.GetLocalizedString().AddOrSetParameter("input", _playerAction.Cinematic.Skip.GetIconBaliseForAll(false, true));
    }

    void OnSkipAsked(InputAction.CallbackContext a)
    {
        _playerAction.Disable();
        _tweenEffectPlayer.PlayHideAnimation();
    }
}
