/*
 * A submenu that shows or hides its own GameObject and applies or reverts a set of object
 * activations along with it.
 */
using UnityEngine;

public class IntroSubMenu : MonoBehaviour
{
    [SerializeField]
    private GameObjectsActiver _activers;
    
    [SerializeField]
    private bool _activateThis = true;
    /// <summary>
    /// With _activateThis off, only the activers change and the GameObject is left as it is.
    /// </summary>
    public void Activate()
    {
        if (_activateThis)
        {
            gameObject.SetActive(true);   
        }
        _activers.Apply();
    }

    public void Deactivate()
    {
        if (_activateThis)
        {
            gameObject.SetActive(false);
        }
        _activers.Revert();
    }
}
