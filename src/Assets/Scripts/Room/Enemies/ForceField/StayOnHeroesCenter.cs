/*
 * Each frame moves this object to the centre of the alive heroes; when there is no centre it stays
 * where it was.
 */
using UnityEngine;

public class StayOnHeroesCenter : MonoBehaviour
{
    private void Update()
    {
        var position = Globals.Instance.GetAliveHeroesCenterPosition();
        if (position != null)
        {
            transform.position = position.Value;
        }
    }
}
