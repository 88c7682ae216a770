// Stand-in for TMPro.TMP_SpriteAsset and TMP_SpriteGlyph (TextMeshPro): the sprites that <sprite index=n> tags show, in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
        [SerializeField]
        private List<TMP_SpriteGlyph> m_GlyphTable = new List<TMP_SpriteGlyph>();

        public List<TMP_SpriteGlyph> spriteGlyphTable => m_GlyphTable;
    }

    [Serializable]
    public class TMP_SpriteGlyph
    {
        public Sprite sprite;

        public TMP_SpriteGlyph()
        {
        }
    }
}
