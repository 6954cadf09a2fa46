// Stand-in for the Unity engine (rendering/animation/audio/physics part): the old shortcut
// properties of Component and GameObject (renderer, collider, camera, ...), which Unity kept from
// its 4.x API. Each is GetComponent of that type.
namespace UnityEngine
{
    public partial class Component
    {
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Animation animation => GetComponent<Animation>();
    }

    public partial class GameObject
    {
        public Renderer renderer => GetComponent<Renderer>();
        public Camera camera => GetComponent<Camera>();
    }
}
