/*
 * Scales this object once, in Awake, to twice the explosion Radius; later radius changes are not
 * reflected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplosableRadiusUI : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Explosable _explosable;

    private void Awake()
    {
        this.transform.localScale = Vector3.one * _explosable.Radius * 2f;
    }
}
