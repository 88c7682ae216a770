// Stand-in for UnityEngine.Avatar (Unity engine): the rig an Animator drives; an asset reference only.
namespace UnityEngine
{
    public class Avatar : Object
    {
    }
}
