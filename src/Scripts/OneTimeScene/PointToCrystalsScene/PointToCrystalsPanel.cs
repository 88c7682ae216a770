/*
 * Displays the points-to-crystals conversion: a crystal count followed by a sprite tag, a points
 * value passed as a localized parameter, and the current difficulty name with its ratio, which is
 * refreshed each time the panel is enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Localization;

public class PointToCrystalsPanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _pointsText;
    [SerializeField]
    private TMP_Text _ratioText;
    [SerializeField]
    private TMP_Text _crytalsText;

    public void SetCrystalAmount(int amount)
    {
        _crytalsText.text = $"{amount} <sprite=8 tint>";
    }

    public void SetPointsAmount(float amount)
    {
        // Points are formatted with at most two decimals, e.g. 12.5 gives "12.5" and 3.0 gives
        // "3".
        _pointsText.GetLocalizedString().AddOrSetParameter("count", amount.ToString("0.##"));
    }

    private void OnEnable()
    {
        _ratioText.text = $"{new LocalizedString("Default", "DIFFICULTY").GetLocalizedString()}: {GlobalSettings.GameDifficulty.LocalizedName.GetLocalizedString()} (x{GlobalSettings.GameDifficulty.PointsToCrytalsRatio})";

        // The localized points string gets a "size" parameter equal to half the text's font size.
        _pointsText.GetLocalizedString().AddOrSetParameter("size", _pointsText.fontSize * 0.5f);
    }

    public void OnNewCrystal()
    {
        _crytalsText.GetComponent<JumpUIEffect>().Jump();
    }
}
