/*
 * Each time the object is enabled, shows one randomly chosen entry of _texts in the sibling
 * TMP_Text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public class SetRandomLocalizedString : MonoBehaviour
{
    [SerializeField]
    private LocalizedString[] _texts;

    private void OnEnable()
    {
        var text = _texts.TakeOneRandom();
        GetComponent<TMP_Text>().SetLocalizedString(text);
    }
}
