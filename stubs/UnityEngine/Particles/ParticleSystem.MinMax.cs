// Stand-in for UnityEngine.ParticleSystem.MinMaxCurve and MinMaxGradient (Unity engine): a value or a range, a color or a gradient.
namespace UnityEngine
{
    public sealed partial class ParticleSystem
    {
        /// <summary>
        /// Unlike Unity, this stub has no implicit conversion from float and no curves: every mode
        /// other than TwoConstants gives constantMax.
        /// </summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = 0f;
                constantMax = constant;
            }

            public ParticleSystemCurveMode mode { get; set; }

            public float constantMin { get; set; }

            public float constantMax { get; set; }

            // A value of the curve: the constant, or one picked in the range.
            internal float Pick() => mode == ParticleSystemCurveMode.TwoConstants ? Random.Range(constantMin, constantMax) : constantMax;
        }

        /// <summary>
        /// Unlike Unity, this stub has no color property and no implicit conversion from Gradient.
        /// </summary>
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this = default;
                mode = ParticleSystemGradientMode.Color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                this = default;
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public MinMaxGradient(Gradient gradient)
            {
                this = default;
                mode = ParticleSystemGradientMode.Gradient;
                gradientMax = gradient;
            }

            public ParticleSystemGradientMode mode { get; set; }

            public Color colorMin { get; set; }

            public Color colorMax { get; set; }

            public Gradient gradientMax { get; set; }

            public Gradient gradient
            {
                get => gradientMax;
                set => gradientMax = value;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
