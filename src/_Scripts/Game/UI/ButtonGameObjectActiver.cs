/*
 * Applies the serialized GameObjectsActiver each time the required Button on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonGameObjectActiver : MonoBehaviour
{
    [SerializeField] private GameObjectsActiver _onClick = default;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => _onClick.Apply());
    }
}
