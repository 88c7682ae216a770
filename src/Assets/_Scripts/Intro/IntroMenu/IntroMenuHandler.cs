/*
 * Keeps a stack of intro submenus where only the top one is active. Pushing deactivates the
 * current top; popping reactivates the one below.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IntroMenuHandler : MonoBehaviour
{
    [SerializeField]
    private List<IntroSubMenu> _defaultStack;

    private Stack<IntroSubMenu> _stack;

    private void Awake()
    {
        _stack = new Stack<IntroSubMenu>();
        // Pushed in list order, so the last entry ends on top and is the only one activated; the
        // list must not be empty or Peek throws.
        foreach (var menu in _defaultStack)
        {
            _stack.Push(menu);
        }

        _stack.Peek().Activate();
    }

    public void PushSubMenu(IntroSubMenu introSubMenu)
    {
        if (_stack.TryPeek(out var previous))
        {
            previous.Deactivate();
        }
        
        _stack.Push(introSubMenu);
        introSubMenu.Activate();
    }

    public void PopMenu()
    {
        // The bottom menu is never popped.
        if (_stack.Count() == 1)
        {
            Debug.Log("Pop asked on last submenu: does nothing.");
            return;
        }
        
        _stack.Pop().Deactivate();

        if (_stack.TryPeek(out var previous))
        {
            previous.Activate();
            return;
        }
        
        Debug.LogWarning("empty menu stack?");
    }
}
