/*
 * Base component for curses: a localized name and icon, virtual hooks around level generation, and
 * a per-level eligibility check that accepts every level by default.
 */
using UnityEngine;
using UnityEngine.Localization;
public class Curse : MonoBehaviour
{
    [SerializeField] LocalizedString _name;
    public LocalizedString Name => _name;
    [SerializeField] Sprite _icon;
    public Sprite Icon => _icon;
    public virtual void BeforeLevelGeneration(){}
    public virtual void JustAfterLevelGeneration(){ }
    protected virtual void OnDestroy(){}
    public virtual bool CanBeApplyOnLevel(LevelGeneratorData data)
    {
        return true;
    }
    
}
