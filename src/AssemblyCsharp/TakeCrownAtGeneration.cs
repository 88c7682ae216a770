/*
 * Has no behavior of its own and only requires a CrownCarrier on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(CrownCarrier))]
public class TakeCrownAtGeneration : MonoBehaviour
{
    
}
