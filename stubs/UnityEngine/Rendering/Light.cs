// Stand-in for UnityEngine.Light (Unity engine): holds its colour, intensity and range and reports them back.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;
    }
}
