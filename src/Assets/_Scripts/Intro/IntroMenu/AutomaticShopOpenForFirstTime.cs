/*
 * Opens the shop once, at Start, by invoking the shop button's click. This happens only when the
 * static flag is set and a panel has something buyable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticShopOpenForFirstTime : MonoBehaviour
{
    [SerializeField]
    private Button _shopButton;
    
    [SerializeField]
    [Tooltip("To know all unlockable we could buy and animate if any buyable")]
    private ShopPanelsUI _shopPanelsUI;
    
    public static bool DoAutomaticShopOpenIfCanBuy = false;

    private void Start()
    {
        if (DoAutomaticShopOpenIfCanBuy)
        {
            // Cleared before the check, so the flag is used up even when nothing can be bought.
            DoAutomaticShopOpenIfCanBuy = false;
            if (_shopPanelsUI.OnePanelCanBuy())
            {
                _shopButton.GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
