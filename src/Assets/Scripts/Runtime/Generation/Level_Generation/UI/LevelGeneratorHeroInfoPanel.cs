/*
 * Fills one player slot of the level-generation screen from the hero selection at _index:
 * portrait, indicator sprite, colours, localized player id and one medal entry per earned medal
 * kind. All the work happens once in Start. If there is no selection save, or fewer selections
 * than _index + 1, the whole panel is hidden instead.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class LevelGeneratorHeroInfoPanel : MonoBehaviour
{
	[SerializeField]
	private int _index;
	[SerializeField]
	private GameObject _mainPanel;
	[SerializeField]
	private Image _backgroundImage;
	[SerializeField]
	private Image _portrait;
	[SerializeField]
	private Image _indicator;
	[SerializeField]
    private TMP_Text _playerIdText;

	[SerializeField]
	private Transform _medalParent;
	[SerializeField]
	private GameObject _medalPrefab;

	private void Start()
	{
		if (HeroSelectionSave.Instance == null)
		{
			_mainPanel.SetActive(false);
			Debug.LogWarning("No selection so no selection UI");
			return;
		}

		// Materialized once, so the length check and the indexed read below use the same sequence.
		var selectionInfos = HeroSelectionSave.Instance.GetSelectionInfos().ToArray();
		if (_index >= selectionInfos.Length)
		{
			_mainPanel.SetActive(false);
			Debug.Log($"No selection at index {_index}");
			return;
		}

		var selectionInfo = selectionInfos.At(_index);

		ColorInfoData colorData = Globals.Instance.GetColorDataForPlayer(selectionInfo.PlayerId);

		// SelectedIndex is a position in Globals' hero prefab list, so the portrait comes from the
		// prefab's HeroInfo and not from a spawned hero.
		HeroInfo heroInfo = Globals.Instance.HeroPrefabs[selectionInfo.SelectedIndex].GetComponent<Hero>().HeroInfo;

		_portrait.sprite = heroInfo.PortraitImage;

		if (_indicator)
		{
			IndicatorImage selectedIndicatorImage = CosmeticHandler.Instance.GetIndicators().GetIndicatorImageWithName(selectionInfo.SelectedIndicatorName);
			_indicator.sprite = selectedIndicatorImage.Image;
			_indicator.color = colorData.UIDarkColor;
		}

		_backgroundImage.color = colorData.UIDarkColor;

		_playerIdText.SetLocalizedString(Hero.GetLocalizedPlayerIdForDisplay(selectionInfo.PlayerId, colorData.MainColor));

		// Medals come from live heroes, which may not exist yet. The hero is picked with the same
		// _index as the selection.
		if (Globals.Instance.GetAllHeroes().Any())
		{
			Hero hero = Globals.Instance.GetAllHeroes().At(_index);
			// Removes any existing children so the parent holds only the entries made below.
			_medalParent.DestroyAllChildren();

			// Four medal kinds are read, and the loop index is also the TMP sprite index: kind 2
			// with count 3 shows as "<sprite index=2> 3". Kinds with zero or fewer medals get no
			// entry.
			for(int medalIndex = 0; medalIndex < 4; medalIndex++)
			{
				int medalsCount = hero.GottenMedals[medalIndex];

				if(medalsCount <= 0)
				{
					continue;
				}

				GameObject medalDisplay = GameObjectFactory.Instantiate(_medalPrefab, _medalParent);

				TMP_Text medalText = medalDisplay.GetComponent<TMP_Text>();
				medalText.text = $"<sprite index={medalIndex}> {medalsCount}";
			}
		}
	}
}
