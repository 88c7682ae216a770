/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ShopRoomUI : MonoBehaviour
{
}
