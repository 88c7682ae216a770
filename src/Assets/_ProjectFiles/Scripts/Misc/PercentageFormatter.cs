using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

[DisplayName("Percentage Formatter")]
public class PercentageFormatter : FormatterBase
{
    public override string[] DefaultNames => new[] { "%" };

    public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
    {
        float valueFloat = 0f;
        if (formattingInfo.CurrentValue is float v)
        {
            valueFloat = v;
        }
        else if (formattingInfo.CurrentValue is int valueInt)
        {
            valueFloat = valueInt;
        }
        else
        {
            // Unhandled types still return true and write "0%".
            Debug.LogWarning($"Type {formattingInfo.CurrentValue.GetType()} not handled; will display 0%.");
        }

        // Override the old text and replace it with the evaluated version
        formattingInfo.Write((valueFloat * 100).ToString("0.#") + "%");

        // Return true to signify that this evaluation was successful (false will fallback to other formatters or manual evaluation)
        return true;
    }
}
