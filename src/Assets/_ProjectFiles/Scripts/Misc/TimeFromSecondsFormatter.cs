/*
 * Smart-format formatter named "timeFromS": it converts the value with Convert.ToSingle, writes
 * FormatSecondsToHHMMSS's result and always reports success.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

[DisplayName("Time From Seconds Formatter")]
public class TimeFromSecondsFormatter : FormatterBase
{
    public override string[] DefaultNames => new[] { "timeFromS" };

    public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
    {
        var value = System.Convert.ToSingle(formattingInfo.CurrentValue);

        formattingInfo.Write(value.FormatSecondsToHHMMSS());

        return true;
    }
}
