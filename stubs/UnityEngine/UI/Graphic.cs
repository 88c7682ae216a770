// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of drawn UI elements; holds its colour. Adding one turns the
// GameObject's Transform into a RectTransform, as in Unity.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;

        [SerializeField]
        protected Material m_Material;

        private static Material s_DefaultGraphicMaterial;

        protected Graphic()
        {
        }

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        // The material shared by the graphics that have none of their own.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultGraphicMaterial == null)
                {
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                }
                return s_DefaultGraphicMaterial;
            }
        }

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }
}
