/*
 * Smart-format formatter named "+" that writes positive floats and ints with a leading "+". Zero
 * and negatives print unchanged, and other types return false so another formatter can try them.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

[DisplayName("Display Positive Sign Formatter")]
public class DisplayPositiveFormatter : FormatterBase
{
    public override string[] DefaultNames => new[] { "+" };

    public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
    {
        var value = formattingInfo.CurrentValue;
        string prefix = "";

        if (value is float fValue)
        {
            if (fValue > 0f)
            {
                prefix = "+";
            }
            // Floats use "0.#", e.g. 2f gives "+2" and 0.5f gives "+0.5".
            formattingInfo.Write(prefix + fValue.ToString("0.#"));
            return true;
        }
        if (value is int iValue)
        {
            if (iValue > 0)
            {
                prefix = "+";
            }
            formattingInfo.Write($"{prefix}{iValue}");
            return true;
        }

        return false;
    }
}
