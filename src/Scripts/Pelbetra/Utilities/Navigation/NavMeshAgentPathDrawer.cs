/*
 * Draws a NavMeshAgent's current path as a line each frame. The agent is found on this object or a
 * parent. If no line renderer is assigned, one is created that fades from red to black.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;

public class NavMeshAgentPathDrawer : MonoBehaviour
{
    [SerializeField] [Tooltip("If null will get one from this or parent")]
    private NavMeshAgent _navMeshAgent;

    [SerializeField] [Tooltip("If null will create one in this gameobject")]
    private LineRenderer _lineRenderer;

    private void Awake()
    {
        if (!_navMeshAgent)
        {
            _navMeshAgent = GetComponent<NavMeshAgent>();
            if (!_navMeshAgent)
            {
                _navMeshAgent = GetComponentInParent<NavMeshAgent>();
            }
        }

        if (!_lineRenderer)
        {
            _lineRenderer = gameObject.AddComponent<LineRenderer>();
            _lineRenderer.startColor = Color.red.CloneWithAlpha(0.5f);
            _lineRenderer.endColor = Color.black.CloneWithAlpha(0.5f);
            _lineRenderer.startWidth = 0.2f;
            _lineRenderer.endWidth = 0.01f;
            // Reading .material gives this renderer its own material instance.
            _lineRenderer.material.shader = Shader.Find("Sprites/Default");
        }
    }

    private void Update()
    {
        // Nothing is drawn when no agent could be found.
        if (!_navMeshAgent || !_lineRenderer)
        {
            return;
        }

        NavMeshPath path = _navMeshAgent.path;

        _lineRenderer.positionCount = path.corners.Length;
        // The line has one point per path corner, each with its height set to 0.25.
        _lineRenderer.SetPositions(path.corners.Select(c => c.WithY(0.25f)).ToArray());
    }
}
