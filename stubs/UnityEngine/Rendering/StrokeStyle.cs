// Part of the UnityEngine line and trail renderer stand-ins (Unity engine): the colours and widths along a stroke.
namespace UnityEngine
{
    internal sealed class StrokeStyle
    {
        public Gradient Gradient = new Gradient();
        public float WidthMultiplier = 1f;
        public float StartWidth = 1f;
        public float EndWidth = 1f;

        public Color StartColor
        {
            get => Gradient.Evaluate(0f);
            set => SetEnd(value, true);
        }

        public Color EndColor
        {
            get => Gradient.Evaluate(1f);
            set => SetEnd(value, false);
        }

        // Replaces the first (or last) colour and alpha keys of the gradient, as Unity's startColor/endColor do.
        private void SetEnd(Color color, bool start)
        {
            GradientColorKey[] colors = Gradient.colorKeys;
            GradientAlphaKey[] alphas = Gradient.alphaKeys;
            if (colors.Length == 0 || alphas.Length == 0)
            {
                colors = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
                alphas = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
            }
            int colorIndex = start ? 0 : colors.Length - 1;
            int alphaIndex = start ? 0 : alphas.Length - 1;
            colors[colorIndex] = new GradientColorKey(new Color(color.r, color.g, color.b, 1f), colors[colorIndex].time);
            alphas[alphaIndex] = new GradientAlphaKey(color.a, alphas[alphaIndex].time);
            Gradient.SetKeys(colors, alphas);
        }

        public Gradient CopyGradient()
        {
            Gradient copy = new Gradient();
            copy.SetKeys(Gradient.colorKeys, Gradient.alphaKeys);
            return copy;
        }
    }
}
