/*
 * Marks the credits as seen in the save each time the panel is enabled.
 */
using UnityEngine;

public class CreditPanel : MonoBehaviour
{
    private void OnEnable()
    {
        SavedInfo.Instance.SetSawCredits();
    }
}
