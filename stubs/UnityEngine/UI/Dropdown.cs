// Stand-in for UnityEngine.UI.Dropdown (Unity UI): the game only looks it up among a selected object's parents.
namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
    }
}
