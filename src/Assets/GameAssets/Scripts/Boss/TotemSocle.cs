/*
 * A socle that holds at most one totem. PutTotem instantiates a totem prefab under the socle's
 * parent, at an offset given in the socle's local axes. It then initializes the totem with the
 * boss given by SetBoss, which must be called first. If the socle already has a live totem,
 * PutTotem only logs a warning and returns that totem.
 */
using UnityEngine;

public class TotemSocle : MonoBehaviour
{
    private ShamanBoss _shamanBoss;
    [SerializeField] private Vector3 _totemOffsetPosition;
    private GameObject _totemPrefab;

    private ShamanTotem _totem;
    public ShamanTotem Totem => _totem;

    /// <summary>
    /// Uses Unity's object bool test, so it becomes false once the totem is destroyed.
    /// </summary>
    public bool HaveTotem => _totem;

    public void SetBoss(ShamanBoss shamanBoss)
    {
        _shamanBoss = shamanBoss;
    }

    public ShamanTotem PutTotem(GameObject totemPrefab)
    {
        if (_totem)
        {
            Debug.LogWarning("Totem already initialized here.");
            return _totem;
        }

        _totemPrefab = totemPrefab;
        GameObject totemGameObject = GameObjectFactory.Instantiate(totemPrefab, GetTotemPosition(), transform.rotation, transform.parent);
        _totem = totemGameObject.GetComponent<ShamanTotem>();
        _totem.Initalize(_shamanBoss);
        return _totem;
    }

    private Vector3 GetTotemPosition()
    {
        return transform.position + transform.TransformDirection(_totemOffsetPosition);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(GetTotemPosition(), Vector3.one * 0.25f);
    }

    /// <summary>
    /// The prefab is compared by reference, and only while a totem is alive.
    /// </summary>
    public bool TotemIsTheSameAsThatPrefabOne(GameObject totemPrefab)
    {
        if (!_totem)
        {
            return false;
        }

        return totemPrefab == _totemPrefab;
    }
}
