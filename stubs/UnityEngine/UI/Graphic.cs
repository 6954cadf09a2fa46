// Stand-in for Unity's UI system (UnityEngine.UI): Graphic and MaskableGraphic, the base of Text,
// Image and RawImage. Nothing is drawn: color and material are kept and returned.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The material set, or null (Unity's default UI material) when none was set.</summary>
        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>Fills the vertex list the canvas draws; the base gives no vertices here.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
            vbo.Clear();
        }
    }

    /// <summary>A Graphic that a Mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}

namespace UnityEngine
{
    /// <summary>Lets a component accept or refuse a raycast at a screen point.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>One vertex of a UI mesh (the game only passes lists of them along).</summary>
    public struct UIVertex
    {
    }
}
