/*
 * Plays the serialized clip through the global UI sound player each time the required Button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour
{
    [SerializeField] private AudioClip _sound = default;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        GlobalSounds.Instance.UISounds.PlaySound(_sound);
    }
}
