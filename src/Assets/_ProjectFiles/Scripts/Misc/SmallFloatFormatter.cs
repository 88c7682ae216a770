using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

[DisplayName("Small Float Formatter")]
public class SmallFloatFormatter : FormatterBase
{
    public override string[] DefaultNames => new[] { "sf" };

    public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
    {
        // Convert.ToSingle throws for values it cannot convert, instead of returning false. 3.14
        // gives "3.1", and 2 gives "2".
        var value = System.Convert.ToSingle(formattingInfo.CurrentValue);

        // Override the old text and replace it with the evaluated version
        formattingInfo.Write(value.ToString("0.#"));

        // Return true to signify that this evaluation was successful (false will fallback to other formatters or manual evaluation)
        return true;
    }
}
