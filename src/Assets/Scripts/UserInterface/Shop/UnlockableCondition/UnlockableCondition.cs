/*
 * Base for shop unlock rules, pairing a pass check with the localized message shown while it
 * fails.
 */
using System;
using UnityEngine.Localization;

[Serializable]
public abstract class UnlockableCondition
{
    public abstract bool IsRespected();
    public abstract LocalizedString GetFailConditionString();
}
