// Stand-in for Unity's UI system (UnityEngine.UI): Mask, Shadow and Outline. Nothing is clipped or
// drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        protected Mask() { }
    }

    /// <summary>Draws a shadow copy of a graphic's mesh; here nothing is drawn.</summary>
    public class Shadow : UIBehaviour
    {
        protected Shadow() { }
    }

    public class Outline : Shadow
    {
        protected Outline() { }
    }
}
