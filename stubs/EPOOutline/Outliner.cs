// Stand-in for EPOOutline.Outliner (EPO Outline): the camera component that draws the outlines; only its enabled state is kept.
using UnityEngine;

namespace EPOOutline
{
    public class Outliner : MonoBehaviour
    {
    }
}
