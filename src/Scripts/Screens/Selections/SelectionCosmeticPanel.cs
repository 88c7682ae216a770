/*
 * Holds the title and name labels of a cosmetic picker.
 */
using TMPro;
using UnityEngine;

public class SelectionCosmeticPanel : MonoBehaviour
{
    [SerializeField] public TMP_Text Title;
    [SerializeField] public TMP_Text Name;
}
