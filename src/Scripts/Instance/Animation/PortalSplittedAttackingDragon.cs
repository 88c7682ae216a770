/*
 * Keeps this object circling the Dragon transform horizontally at Radius, OffsetY above it, at
 * angle _t * AngularSpeed radians.
 */
using UnityEngine;

public class PortalSplittedAttackingDragon : MonoBehaviour
{
    public float Radius = 1f, AngularSpeed = 1f;
    public Transform Dragon;

    public float OffsetY;

    private float _t;

    private void Awake()
    {
        // A random start time makes several instances begin at different angles.
        _t = Random.Range(0, 1000f);
    }

    private void Update()
    {
        _t += Time.deltaTime;
        float a = _t * AngularSpeed;

        transform.position = new Vector3(Dragon.position.x + Mathf.Cos(a) * Radius, Dragon.position.y + OffsetY, Dragon.position.z + Mathf.Sin(a) * Radius);
    }
}
