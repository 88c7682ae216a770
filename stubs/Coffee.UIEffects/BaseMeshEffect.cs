// Stand-in for Coffee.UIEffects.BaseMeshEffect (UIEffect): the base of the UI mesh effects; only their state is kept.
using UnityEngine.EventSystems;

namespace Coffee.UIEffects
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }
}
