/*
 * Declares an empty component with no fields or methods; attaching it adds only its type to a
 * GameObject.
 */
using UnityEngine;

public class NoBellowGround : MonoBehaviour
{

}
