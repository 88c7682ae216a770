/*
 * Holds at most one prop object under _propParent for a wall anchor. Placing a new prop, by kind
 * or by prefab, destroys the previous one first, and a null prefab clears the slot.
 */
using UnityEngine;

public class WallInfo : MonoBehaviour
{
    #region Fields
    [SerializeField] private Transform _propParent;

    [SerializeField, ReadOnlyField] private GameObject _prop;
    #endregion

    #region Properties
    public Transform PropParent => _propParent;
    #endregion

    /// <summary>
    /// Looks up the prefab for the kind in Globals, then takes the prefab path.
    /// </summary>
    public void InstantiateAndSetWallProp(WallPropsKind wallPropsKind) 
        => InstantiateAndSetWallProp(Globals.Instance.WallPropsPrefabs.GetWallPropsPrefab(wallPropsKind));

    public void InstantiateAndSetWallProp(GameObject prefab)
    {
        SetWallProp(prefab == null
            ? null
            : GameObjectFactory.Instantiate(prefab, transform.position, Quaternion.identity, _propParent)
        );
    }

    /// <summary>
    /// Destroy the existing prop and set the specified game object as the new prop
    /// </summary>
    /// <param name="gameObject">The game object to set as the prop. If null, no prop remains</param>
    public void SetWallProp(GameObject gameObject)
    {
        if (_prop) GameObjectFactory.Destroy(_prop.gameObject, 0f, false);
        // Reparents only when needed, so objects already under _propParent are left untouched.
        if (gameObject && gameObject.transform.parent != _propParent) gameObject.transform.SetParent(_propParent);
        _prop = gameObject;
    }

    #region Editor
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 0.25f);
        Gizmos.color = Color.blue.CloneWithAlpha(0.25f);
        Gizmos.DrawCube(transform.position, Vector3.one * 0.1f);
        Gizmos.DrawCube(transform.position + transform.forward * 0.25f, Vector3.one * 0.1f);
    }

    /// <summary>
    /// TransformPoint applies position, rotation and scale, so with no rotation, unit scale and
    /// position (2,0,0) this returns (1.5,0,0).
    /// </summary>
    public Vector3 GetCenterPos()
    {
        return transform.TransformPoint(new Vector3(-0.5f, 0f, 0f));
    }
    #endregion
}
