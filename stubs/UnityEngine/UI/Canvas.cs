// Stand-in for Unity's UI system: Canvas, CanvasGroup, CanvasRenderer (namespace UnityEngine),
// CanvasScaler and GraphicRaycaster (UnityEngine.UI). Nothing is drawn and nothing raycasts: the
// settings are kept and returned.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public bool pixelPerfect { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    /// <summary>Renders a Graphic; nothing is drawn here.</summary>
    public sealed class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] [Range(0, 1)] private float m_MatchWidthOrHeight;

        protected CanvasScaler() { }

        /// <summary>
        /// Read-only in this stub, unlike Unity's CanvasScaler, where referenceResolution can also
        /// be set.
        /// </summary>
        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
        }

        /// <summary>
        /// Read-only in this stub as well, unlike Unity, where screenMatchMode has a setter.
        /// </summary>
        public ScreenMatchMode screenMatchMode
        {
            get { return m_ScreenMatchMode; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }

    /// <summary>Raycasts the canvas's graphics; nothing raycasts here.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }
    }
}
