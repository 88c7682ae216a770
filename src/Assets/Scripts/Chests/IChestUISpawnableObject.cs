/*
 * Lets a chest UI element be bound to a chest, recolored, emptied, refreshed, animated and given a
 * tooltip.
 */
using UnityEngine;
using UnityEngine.Localization;

public interface IChestUISpawnableObject
{
    void SetChest(Chest chest);

    void SetColor(Color color);

    void SetEmpty();

    void UpdateDisplay();

    void PlayRerollAnimation();

    void OnSetChestTooltip(LocalizedString localizedString);
}
