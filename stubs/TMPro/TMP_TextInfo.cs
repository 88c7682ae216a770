// Stand-in for TMPro.TMP_TextInfo (TextMeshPro): the counts of what a text shows once its rich-text tags are parsed.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;

        public int characterCount;

        public int spriteCount;

        public int wordCount;

        public int lineCount;

        public TMP_TextInfo()
        {
        }

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }

        public void Clear()
        {
            characterCount = 0;
            spriteCount = 0;
            wordCount = 0;
            lineCount = 0;
        }
    }
}
