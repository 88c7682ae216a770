// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity UI): the base of effects that change a Graphic's mesh; no mesh is built here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect()
        {
        }
    }
}
