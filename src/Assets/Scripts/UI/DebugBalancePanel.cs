/*
 * Exposes several balancing ratios held in GlobalSettings as editable text fields, plus a button
 * that unlocks everything through SavedInfo. Each field starts with the current setting's text.
 * Every edit passes through ParseInput, and only a successful parse writes back to the field's
 * setting. An empty or invalid entry therefore leaves the previous value in place.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugBalancePanel : MonoBehaviour
{
    [SerializeField] TMP_InputField _bossRatioHealthInput;
    [SerializeField] TMP_InputField _ratioHealthInput;
    [SerializeField] TMP_InputField _ratioHealthPerLevelPerPlayerInput;
    [SerializeField] TMP_InputField _ratioShieldPerLevelInput;
    [SerializeField] TMP_InputField _ratioLevelInput;
    [SerializeField] Button _unlockAll;

    void Awake()
    {
        // The initial texts are set before the listeners are added, so filling them does not write
        // back to GlobalSettings.
        _ratioHealthInput.text = GlobalSettings.HealthPerAdditionalPlayerRatio.ToString();
        _ratioHealthInput.onValueChanged.AddListener(OnRatioHealthChanged);

        _bossRatioHealthInput.text = GlobalSettings.BossHealthPerAdditionalPlayerRatio.ToString();
        _bossRatioHealthInput.onValueChanged.AddListener(OnBossRatioLevelChanged);

        _ratioHealthPerLevelPerPlayerInput.text = GlobalSettings.HealthPerLevelPerAdditionalPlayerRatio.ToString();
        _ratioHealthPerLevelPerPlayerInput.onValueChanged.AddListener(OnHealthPerLevelPerPlayerChanged);

        _ratioShieldPerLevelInput.text = GlobalSettings.ShieldHealthPerLevels.ToString();
        _ratioShieldPerLevelInput.onValueChanged.AddListener(OnShieldHealthPerLevelChanged);

        _ratioLevelInput.text = GlobalSettings.LevelPerAdditionalPlayerRatio.ToString();
        _ratioLevelInput.onValueChanged.AddListener(OnRatioLevelChanged);

        _unlockAll.onClick.AddListener(() => SavedInfo.Instance.UnlockAll());
    }

    /// <summary>
    /// Returns null for empty text and the parsed value on success; otherwise it clears the field
    /// and returns null. Parsing uses the current culture with NumberStyles.Any, so which
    /// separators are accepted follows the machine's locale. Clearing the field raises
    /// onValueChanged again with an empty string, which the first check turns into null, so the
    /// setting keeps its old value.
    /// </summary>
    float? ParseInput(string valueStr, TMP_InputField inputField)
    {
        if (string.IsNullOrEmpty(valueStr))
        {
            return null;
        }

        if (float.TryParse(valueStr, NumberStyles.Any, CultureInfo.CurrentCulture, out var value))
        {
            Debug.Log($"Set {inputField.name} ratio: {value}");
            return value;
        }

        inputField.text = "";
        return null;
    }

    void OnRatioHealthChanged(string valueStr)
    {
        var value = ParseInput(valueStr, _ratioHealthInput);
        if (value != null)
        {
            GlobalSettings.HealthPerAdditionalPlayerRatio = value.Value;
        }
    }

    void OnHealthPerLevelPerPlayerChanged(string valueStr)
    {
        var value = ParseInput(valueStr, _ratioHealthPerLevelPerPlayerInput);
        if (value != null)
        {
            GlobalSettings.HealthPerLevelPerAdditionalPlayerRatio = value.Value;
        }
    }

    void OnShieldHealthPerLevelChanged(string valueStr)
    {
        var value = ParseInput(valueStr, _ratioShieldPerLevelInput);
        if (value != null)
        {
            GlobalSettings.ShieldHealthPerLevels = value.Value;
        }
    }

    void OnBossRatioLevelChanged(string valueStr)
    {
        var value = ParseInput(valueStr, _bossRatioHealthInput);
        if (value != null)
        {
            GlobalSettings.BossHealthPerAdditionalPlayerRatio = value.Value;
        }
    }

    void OnRatioLevelChanged(string valueStr)
    {
        var value = ParseInput(valueStr, _ratioLevelInput);
        if (value != null)
        {
            GlobalSettings.LevelPerAdditionalPlayerRatio = value.Value;
        }
    }
}
