/*
 * Fills an info panel with the game difficulty, the level title, the active curses and seed
 * details. Awake sets the localized parameters of the difficulty and level texts and adds one
 * curse entry per instantiated curse. OnEnable refreshes the difficulty details and seed text each
 * time the panel is shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public class GameInfoPanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _difficulty;
    [SerializeField]
    private TMP_Text _level;
    [SerializeField]
    private TMP_Text _difficultyDetails;
    [SerializeField]
    private GameObject _cursesTitle;
    [SerializeField]
    private Transform _cursesParent;
    [SerializeField]
    private GameObject _curseInfoPrefab;
    [SerializeField]
    private TMP_Text _seedInfo;


    private void Awake()
    {
        LocalizedString difficultyLocalizedString = GlobalSettings.GameDifficulty.LocalizedName;
        _difficulty.GetLocalizedString().AddOrSetParameter("difficulty", difficultyLocalizedString);

        // The level title parameter is set only when both a current level and its 2D generator
        // exist.
        if (Globals.Instance.CurrentLevel && Globals.Instance.CurrentLevel.Generator2D)
        {
            LocalizedString levelLocalizedString = Globals.Instance.CurrentLevel.Generator2D.Data.Title;
            _level.GetLocalizedString().AddOrSetParameter("level", levelLocalizedString);
        }

        // The curses heading shows only when at least one curse is instantiated.
        _cursesTitle.gameObject.SetActive(Globals.Instance.CurrentLevel.CursesManager.InstanciatedCurses.Count > 0);
        // Entries are added in Awake only, so each curse gets one entry for the panel's lifetime.
        foreach (Curse curse in Globals.Instance.CurrentLevel.CursesManager.InstanciatedCurses)
        {
            GameObject info = GameObjectFactory.Instantiate(_curseInfoPrefab, _cursesParent, GameObjectFactory.PositionType.Original);
            info.GetComponent<CurseInfoUI>().Initialize(curse);
        }
    }

	private void OnEnable()
	{
        _difficultyDetails.text = GlobalSettings.GameDifficulty.GetLocalizedDetails();

        if (Globals.Instance.CurrentLevel && Globals.Instance.CurrentLevel.Generator2D)
        {
            // Shows "_" for the game seed when there is no LevelsManager. The "\r\n" sequences
            // split the text into three lines.
            _seedInfo.text = $"GameSeed: {((Globals.Instance.Game.LevelsManager != null) ? (object)Globals.Instance.Game.LevelsManager.Seed : "_")}\r\nLevel: {Globals.Instance.CurrentLevel.Generator2D.Data.Title.GetLocalizedString()}\r\nLevelSeed: {Globals.Instance.CurrentLevel.Generator2D.Seed}";
        }
    }

}
