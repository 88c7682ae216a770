/*
 * Lets other code remove each of the room's three shop objects one at a time, or all together,
 * through GameObjectFactory.
 */
using UnityEngine;

public class ShopRoom : MonoBehaviour
{
    [SerializeField]
    private Transform _bigAmeliorationShop = null;
    [SerializeField]
    private Transform _smallAmeliorationShop = null;
    [SerializeField]
    private Transform _continueShop = null;

    public void DestroyBigAmeliorationShop()
    {
        GameObjectFactory.Destroy(_bigAmeliorationShop.gameObject);
    }

    public void DestroySmallAmeliorationShop()
    {
        GameObjectFactory.Destroy(_smallAmeliorationShop.gameObject);
    }

    public void DestroyContinueShop()
    {
        GameObjectFactory.Destroy(_continueShop.gameObject);
    }

    /// <summary>
    /// Calls each single-shop method in turn: big, then small, then continue.
    /// </summary>
    public void DestroyAll()
    {
        DestroyBigAmeliorationShop();
        DestroySmallAmeliorationShop();
        DestroyContinueShop();
    }
}
