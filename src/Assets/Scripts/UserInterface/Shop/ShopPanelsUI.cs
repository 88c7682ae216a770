/*
 * At start, opens the first panel in array order that has something to buy, and reports whether
 * any panel has a purchasable item.
 */
using System.Linq;
using UnityEngine;

public class ShopPanelsUI : MonoBehaviour
{
    [SerializeField] private TabsPanel _tabs;
    [SerializeField] private ShopPanelUI[] _shopPanelUIs;

    void Start()
    {
        foreach(var p in _shopPanelUIs)
        {
            if(p.CanBuyOne())
            {
                _tabs.DisplayPanel(p.gameObject);
                break;
            }
        }
    }

    public bool OnePanelCanBuy()
    {
        return _shopPanelUIs.Any(s => s.CanBuyOne());
    }
}
