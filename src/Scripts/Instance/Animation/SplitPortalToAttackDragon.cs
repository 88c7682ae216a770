/*
 * On Awake, subscribes to the MeshSplitter's split event and then triggers the split. When the
 * pieces arrive, each child of the returned parent gets a random rotation and loses its Rigidbody
 * and Collider. Each piece then gets a Lightning linking it to the dragon's skinned mesh, and a
 * PortalSplittedAttackingDragon orbiting the dragon target with a radius, angular speed and height
 * drawn from the serialized ranges.
 */
using UnityEngine;

public class SplitPortalToAttackDragon : MonoBehaviour
{
    [SerializeField] private MeshSplitter _meshSplitter;
    [SerializeField] private Transform _dragonTarget;

    [SerializeField] private float _minRadius = 1f, _maxRadius = 1f;
    /// <summary>
    /// Angular speed is in radians per second because the orbit passes it to Mathf.Cos and
    /// Mathf.Sin; the defaults give half a turn to one turn per second.
    /// </summary>
    [SerializeField] private float _minAngularSpeed = Mathf.PI, _maxAngularSpeed = 2f * Mathf.PI;

    [SerializeField] private GameObject _lightningPrefab;

    [SerializeField] private float _yOffsetMin = -.1f, _yOffsetMax = 1f;

    private void Awake()
    {
        // Subscribing before Split means the callback is not missed if Split raises the event
        // synchronously.
        _meshSplitter.OnMeshSplitted += OnMeshSplitted;
        _meshSplitter.Split();
    }

    private void OnMeshSplitted(Transform slicedsParent)
    {
        Debug.Log("Portal Mesh splitted");
        // Passing true includes inactive pieces.
        var childs = slicedsParent.GetChildren(true);
        foreach (var child in childs)
        {
            Debug.Log("Initializing " + child.name + "...");
            //Destroy physic component
            child.rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
            GameObjectFactory.Destroy(child.GetComponent<Rigidbody>());
            GameObjectFactory.Destroy(child.GetComponent<Collider>());
            //Add lightning effect
            var generatedLightin = GameObjectFactory.Instantiate(_lightningPrefab, child.transform.position, Quaternion.identity, child).GetComponent<Lightning>();
            generatedLightin.Generate(child.gameObject, _dragonTarget.GetComponentInChildren<SkinnedMeshRenderer>().gameObject);
            var mover = child.gameObject.AddComponent<PortalSplittedAttackingDragon>();
            mover.Dragon = _dragonTarget;
            mover.Radius = Random.Range(_minRadius, _maxRadius);
            mover.AngularSpeed = Random.Range(_minAngularSpeed, _maxAngularSpeed);
            mover.OffsetY = Random.Range(_yOffsetMin, _yOffsetMax);
        }
    }
}
