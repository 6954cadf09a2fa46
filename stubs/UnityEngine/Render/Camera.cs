// Stand-in for the Unity engine (rendering/animation/audio/physics part): cameras and lights.
// Nothing is drawn. The point conversions do the real projection math from the camera's transform
// (position and rotation; the camera looks along its forward, +z), its field of view or
// orthographic size, its viewport rect and the screen (or target texture) size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera()
        {
            lock (s_Cameras) s_Cameras.Add(this);
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        private const float NearClipPlane = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        /// <summary>The viewport on the screen, normalized (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The enabled cameras on active objects, in the order they were made.</summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> live = new List<Camera>();
                lock (s_Cameras)
                {
                    s_Cameras.RemoveAll(c => c == null);
                    foreach (Camera c in s_Cameras)
                        if (c.isActiveAndEnabled) live.Add(c);
                }
                return live.ToArray();
            }
        }

        /// <summary>The first enabled camera whose object is tagged "MainCamera"; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private Rect PixelRect()
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            Rect r = rect;
            return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
        }

        /// <summary>Half the view's width and height at the distance <paramref name="z"/> before the camera.</summary>
        private Vector2 HalfExtents(float z)
        {
            Rect p = PixelRect();
            float aspect = p.height > 0f ? p.width / p.height : 1f;
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>x, y in 0..1 across the viewport (0,0 bottom left), z the distance before the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>x, y in pixels (0,0 bottom left of the screen), z the distance before the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = PixelRect();
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = PixelRect();
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = ScreenToViewportPoint(position);
            Vector3 origin = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, NearClipPlane));
            if (orthographic) return new Ray(origin, transform.rotation * Vector3.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 1f));
            return new Ray(origin, far - transform.position);
        }
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2,
    }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
    }
}
