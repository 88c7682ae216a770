// Stand-in for Coffee.UIEffects.UIShiny (UIEffect): a shine sweeping over a UI graphic; only its enabled state is kept.
namespace Coffee.UIEffects
{
    public class UIShiny : BaseMeshEffect
    {
    }
}
