using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

[DisplayName("Transform to Negative Formatter")]
public class NegativeFormatter : FormatterBase
{
    public override string[] DefaultNames => new[] { "-" };

    public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
    {
        var current = formattingInfo.CurrentValue;
        // Only these four numeric types are accepted. Each is converted to float, so large long or
        // double values lose precision. 5 gives "-5".
        if (!(current is float || current is int || current is long || current is double))
            return false;
        var value = System.Convert.ToSingle(current);

        // Override the old text and replace it with the evaluated version
        formattingInfo.Write((value * -1).ToString());

        // Return true to signify that this evaluation was successful (false will fallback to other formatters or manual evaluation)
        return true;
    }
}
