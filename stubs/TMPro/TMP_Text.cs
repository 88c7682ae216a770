// Stand-in for TMPro.TMP_Text (TextMeshPro): the base of TextMeshPro texts; holds the text and how it is styled,
// and counts what is shown (textInfo) from the text with its rich-text tags parsed.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex s_Tag = new Regex(@"<(/?)([a-zA-Z#][^<>]*)>");

        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected TMP_FontAsset m_fontAsset;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected FontStyles m_fontStyle = FontStyles.Normal;

        [SerializeField]
        protected bool m_isRichText = true;

        [SerializeField]
        protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);

        [SerializeField]
        protected TMP_SpriteAsset m_spriteAsset;

        [SerializeField]
        protected int m_maxVisibleCharacters = 99999;

        [SerializeField]
        protected int m_maxVisibleWords = 99999;

        [SerializeField]
        protected int m_maxVisibleLines = 99999;

        [System.NonSerialized]
        private TMP_TextInfo m_textInfo;

        protected TMP_Text()
        {
        }

        public virtual string text
        {
            get => m_text;
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                // Unlike TextMeshPro, which recounts textInfo only when its mesh is next generated
                // or on ForceMeshUpdate, this stub recounts textInfo as soon as the text changes.
                ParseText();
            }
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set => m_fontAsset = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set => m_fontStyle = value;
        }

        // The colour's alpha.
        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public VertexGradient colorGradient
        {
            get => m_fontColorGradient;
            set => m_fontColorGradient = value;
        }

        public TMP_SpriteAsset spriteAsset
        {
            get => m_spriteAsset;
            set => m_spriteAsset = value;
        }

        public int maxVisibleCharacters
        {
            get => m_maxVisibleCharacters;
            set => m_maxVisibleCharacters = value;
        }

        public int maxVisibleWords
        {
            get => m_maxVisibleWords;
            set => m_maxVisibleWords = value;
        }

        public int maxVisibleLines
        {
            get => m_maxVisibleLines;
            set => m_maxVisibleLines = value;
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null)
                {
                    ParseText();
                }
                return m_textInfo;
            }
        }

        // Brings textInfo up to date with the text, as a mesh update does.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            // Both arguments are ignored, so the text is always reparsed, even on an inactive
            // object, which TextMeshPro skips unless ignoreActiveState is true.
            ParseText();
        }

        private void ParseText()
        {
            m_textInfo ??= new TMP_TextInfo(this);
            m_textInfo.Clear();
            string shown = Parse(out int sprites);
            m_textInfo.characterCount = shown.Length;
            m_textInfo.spriteCount = sprites;
            m_textInfo.wordCount = Regex.Matches(shown, @"[\p{L}\p{N}'\uFFFC]+").Count;
            // Lines are counted only at newlines and br tags, with no word wrapping, so a long
            // line that TextMeshPro would wrap still counts as one line here.
            m_textInfo.lineCount = shown.Length == 0 ? 0 : shown.Split('\n').Length;
        }

        private string Parse(out int sprites)
        {
            int spriteCount = 0;
            string source = m_text ?? string.Empty;
            string shown = !m_isRichText ? source : s_Tag.Replace(source, match =>
            {
                string tag = match.Groups[2].Value;
                if (match.Groups[1].Value.Length == 0 && tag.StartsWith("sprite", System.StringComparison.OrdinalIgnoreCase))
                {
                    spriteCount++;
                    return "\uFFFC";
                }
                if (match.Groups[1].Value.Length == 0 && tag.Equals("br", System.StringComparison.OrdinalIgnoreCase))
                {
                    return "\n";
                }
                // Every other tag, known or not, is removed, whereas TextMeshPro shows a tag it
                // does not recognise as plain text.
                return string.Empty;
            });
            sprites = spriteCount;
            return shown;
        }
    }
}
