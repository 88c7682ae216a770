// Stand-in for TMPro.TMP_FontAsset (TextMeshPro): a font asset that texts refer to; no glyphs are kept.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
