/*
 * Lets a GameObject point to its hero's HeroInfo asset.
 */
using UnityEngine;

public class HeroInfoDetentor : MonoBehaviour
{
    [SerializeField] public HeroInfo HeroInfo;

}
