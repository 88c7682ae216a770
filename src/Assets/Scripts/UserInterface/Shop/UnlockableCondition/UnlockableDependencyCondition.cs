/*
 * Passes once another Unlockable is unlocked. The failure text shows that item as an inline
 * TextMeshPro sprite when its icon is in the sprite asset, and otherwise as its localized name.
 */
using System;
using UnityEngine;
using TMPro;

using UnityEngine.Localization;

[Serializable]
public class UnlockableDependencyCondition : UnlockableCondition
{
    [SerializeField] private Unlockable _dependentOn;
    [SerializeField] private TMP_SpriteAsset _tmpSprites;

    public override LocalizedString GetFailConditionString()
    {
        LocalizedString returnString = new LocalizedString("Unlockables", "CONDITION_DEPENDENCY");
        int iconIndex;
        if(!_tmpSprites)
        {
            Debug.LogWarning("Sprites not defined");
            // A missing sprite asset falls through to the not-found path below.
            iconIndex = -1;
        }
        else
        {
            // A result of -1 means no glyph uses the icon, as the check below treats it.
            iconIndex = _tmpSprites.spriteGlyphTable.IndexOf(s => s.sprite == _dependentOn.Icon);
        }
        if (iconIndex == -1)
        {
            Debug.LogWarning($"Icon for dependant upgrade: {_dependentOn.name} not found.");
            // The fallback resolves the name to a plain string here and passes that string as the
            // parameter.
            returnString.AddOrSetParameter("unlockable", _dependentOn.GetLocalizedName().GetLocalizedString());
        }
        else
        {
            returnString.AddOrSetParameter("unlockable", $"<sprite={iconIndex} tint=1>");
        }
        return returnString;
    }

    public override bool IsRespected()
    {
        return _dependentOn.IsUnlocked();
    }
}
