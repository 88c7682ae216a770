/*
 * Shows one hero's global level screen: name, portrait, colors derived from the hero's main color,
 * current level, XP toward the next level and a scrollable list with one entry per level reward.
 * SetHero builds all of it and, when temporary XP is pending, starts the level-up animation, which
 * then drives SetLevel and SetXP. Reaching a level colors the rewards up to it yellow and scrolls
 * the list to it at the end of the frame. Hide plays the exit animation, applies the temporary XP
 * and raises OnClose.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace HeroGlobalLevels
{
    public class HeroLevelPanel : MonoBehaviour
    {
        [Header("UI")]

        [SerializeField] private GameObject _mainPanel = null;

        [SerializeField] private Image _backgroundImage = null;

        [SerializeField] private Image _portraitImage = null;

        [SerializeField] private ParticleSystem _backgroundParticles = null;

        [SerializeField] private Image _levelBackgroundImage = null;

        [SerializeField] private TMP_Text _heroNameText = null;

        [SerializeField] private TMP_Text _levelText = null;

        [SerializeField] private ProgressBar _xpProgressBar = null;

        [SerializeField] private TMP_Text _xpText = null;

        [SerializeField] private Image _rewardPanel = null;

        [SerializeField] private TMP_Text _controlText = null;

        [Header("Rewards")]

        [SerializeField] private Transform _rewardsParent = null;

        [SerializeField] private ScrollRect _rewardScrollRect = null;

        [SerializeField] private GameObject _rewardPrefab = null;

        [SerializeField] private ScrollRectLinkInput _scrollRectInput = null;

        [Header("Sounds")]

        [SerializeField] private AudioClip _nextSound = null;

        [Header("Animations")]

        [SerializeField] private HeroLevelsUpProgressbarAnimation _levelsUpAnimation = null;

        [SerializeField] private TweenEffectsPlayer _animationPlayer = null;

        private HeroInfo _heroInfo;
        private HeroGlobalLevels _heroLevels;
        /// <summary>
        /// Entry i belongs to the reward at index i, labeled level i + 1.
        /// </summary>
        private List<HeroLevelRewardText> _rewardsTexts;
        /// <summary>
        /// Level last passed to SetLevel; AutomaticScrollToLastLevel scrolls to its entry.
        /// </summary>
        private int _lastLevel = 0;

        public TMP_Text LevelText => _levelText;

        public ProgressBar XPProgressBar => _xpProgressBar;

        public TMP_Text XPText => _xpText;

        public HeroGlobalLevels HeroLevels => _heroLevels;

        /// <summary>
        /// Raised from Hide, after the temporary XP has been applied.
        /// </summary>
        public event System.Action<HeroLevelPanel> OnClose;

        private void Awake()
        {
            // Each time the main panel becomes enabled, the list scrolls to the current level at
            // the end of that frame, which covers SetLevel calls made while the panel was hidden.
            _mainPanel.AddComponent<OnEnableEvent>().OnEnabling += _ => CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, AutomaticScrollToLastLevel);
        }

        public void SetHero(HeroInfo heroInfo, IEnumerable<InputDevice> devices, Color mainColor)
        {
            _heroInfo = heroInfo;
            _heroLevels = HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(_heroInfo);

            var heroLevel = _heroLevels.GetLevel();
            var xp = _heroLevels.GetXp();

            // The background is the main color darkened by 0.5, and the particles pick between two
            // lightened copies at alpha 0.1 and 0.2. The reward panel is darkened by 0.75 but
            // keeps its own alpha.
            _backgroundImage.color = ColorUtils.Darken(mainColor, 0.5f);
            _levelBackgroundImage.color = mainColor;
            _backgroundParticles.SetStartColorRandomBetweenTwo(
                ColorUtils.CloneWithAlpha(ColorUtils.Lighten(mainColor, 0.25f), 0.1f),
                ColorUtils.CloneWithAlpha(ColorUtils.Lighten(mainColor, 0.25f), 0.2f));
            _rewardPanel.color = ColorUtils.CloneWithAlpha(ColorUtils.Darken(mainColor, 0.75f), _rewardPanel.color.a);

            int lvl = 1;
            _rewardsTexts = new List<HeroLevelRewardText>();
            // Old entries are destroyed first, so a second SetHero call does not stack lists; lvl
            // starts at 1, so the first reward is named REWARD #1 and labeled level 1.
            _rewardsParent.DestroyAllChildren();
            foreach (var reward in _heroLevels.HeroRewards.Rewards)
            {
                var obj = GameObjectFactory.Instantiate(_rewardPrefab, _rewardsParent, GameObjectFactory.PositionType.Original);
                obj.name = $"REWARD #{lvl}";

                var rewardText = obj.GetComponent<HeroLevelRewardText>();

                rewardText.Initialize(lvl, reward.GetLocalizedName());

                _rewardsTexts.Add(rewardText);

                lvl++;
            }

            _scrollRectInput.SetDevices(devices);

            _heroNameText.SetLocalizedString(_heroInfo.Name);
            // SetLevel reads _rewardsTexts, so it must run after the list is built.
            SetLevel(heroLevel);

            // At or above the level limit the XP text and bar are hidden; otherwise XP is shown
            // against the requirement for the next level, e.g. level 3 uses
            // GetNecessaryXpForLevel(4).
            if (heroLevel >= HeroesGlobalLevelsManager.Instance.GetLevelLimit())
            {
                DisableXP();
            }
            else
            {
                var necessaryXp = HeroesGlobalLevelsManager.GetNecessaryXpForLevel(heroLevel + 1);
                SetXP(xp, necessaryXp);
            }

            if (_levelsUpAnimation)
            {
                // The animation runs only when temporary XP is pending, and Initialize reads its
                // starting level and XP from _heroLevels.
                _levelsUpAnimation.enabled = _heroLevels.GetTempXp() > 0;
                if (_levelsUpAnimation.enabled)
                {
                    _levelsUpAnimation.Initialize(this);
                }
            }

            _portraitImage.sprite = heroInfo.PortraitImage;
        }

        public void SetHero(Hero hero)
        {
            // Takes the devices from the hero's input handler and the main color from its color
            // info.
            SetHero(hero.HeroInfo, hero.PlayerInputHandler.Devices, hero.GetColorInfo().MainColor);
        }

        public void SetLevel(int level)
        {
            _lastLevel = level;
            _levelText.text = level.ToString();

            // Rewards up to the given level are colored, e.g. level 3 colors entries 0 to 2. Level
            // 0, or a level greater than the number of rewards, colors nothing and does not
            // scroll.
            int rewardUnlockedLevel = level - 1;

            if (rewardUnlockedLevel >= 0 && rewardUnlockedLevel < _rewardsTexts.Count)
            {
                for (int i = 0; i <= rewardUnlockedLevel; i++)
                {
                    _rewardsTexts[i].SetColor(Color.yellow);
                }

                // Scrolls now only when the panel is visible; otherwise the OnEnableEvent hooked
                // in Awake scrolls once it appears.
                if (isActiveAndEnabled && _mainPanel.gameObject.activeInHierarchy)
                {
                    CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, AutomaticScrollToLastLevel);
                }
            }
        }

        private void AutomaticScrollToLastLevel()
        {
            if (_rewardsTexts == null)
                return;

            // The entry for level n sits at index n - 1, and level 0 falls back to the first
            // entry.
            int index = _lastLevel - 1;

            if (index < 0)
                index = 0;

            if (!_rewardsTexts[index])
            {
                Debug.LogWarning($"No reward at {index}?");
                return;
            }

            var rewardRect = _rewardsTexts[index].transform.ToRectTransform();

            // Cancels the entry's local y on the content, keeping x and z; e.g. an entry at y =
            // -300 moves the content to y = 300.
            _rewardScrollRect.content.localPosition = _rewardScrollRect.content.localPosition.WithY(-rewardRect.localPosition.y);
        }

        public void DisableXP()
        {
            _xpText.gameObject.SetActive(false);
            _xpProgressBar.gameObject.SetActive(false);
        }

        public void SetXP(float amount, float limit)
        {
            // The #.0 format always shows one decimal but drops a zero integer part, e.g. 12.5
            // shows as 12.5 and 0 as .0.
            _xpText.text = $"{amount:#.0}/{limit:#.0}";
            // The bar gets the fraction amount / limit, e.g. 50 of 200 gives 0.25.
            _xpProgressBar.SetValue(amount / limit);
        }

        public void EnableEmpty()
        {
            // Used for slots without a hero: hides the panel, stops the animation and disables
            // this component.
            _mainPanel.gameObject.SetActive(false);
            if (_levelsUpAnimation)
                _levelsUpAnimation.enabled = false;
            enabled = false;
        }

        public bool IsShown()
        {
            // Reports the main panel's own active flag, not whether its parents are active.
            return _mainPanel.gameObject.activeSelf;
        }

        public void Show()
        {
            _animationPlayer.PlayEntryAnimation();
        }

        public void Hide()
        {
            _animationPlayer.PlayHideAnimation();

            GlobalSounds.Instance.UISounds.PlaySound(_nextSound);

            // Temporary XP is applied only here, on close; the level-up animation only displays
            // it.
            _heroLevels.ApplyTempXp();

            OnClose?.Invoke(this);
        }
    }
}
