using UnityEngine;

/// <summary>
/// Presentation settings carried by every actor prefab: which Actor class ActorInfo builds on it,
/// the names of its body, weapon, hit, mount and bone children, the shape of its character
/// controller, and the trail, split and shake looks.
/// </summary>
public class ActorPresentInfo : MonoBehaviour
{
    /// <summary>
    /// Actor component ActorInfo adds to the prefab.
    /// </summary>
    public enum E_PresentInfoActoyClassType
    {
        Actor,
        Mob,
        Player,
        BigSpider,
        BarrackActor,
        TrapActor,
        CombinedActor,
        PartActor,
        Turret,
        FloodDragon,
        BarrierActor,
        PirateGoblin,
        Chest,
    }

    public E_PresentInfoActoyClassType actorClassType = E_PresentInfoActoyClassType.Actor;

    public string bodyRenderName;
    public string weaponRenderName;
    public string hitPos;
    public string mountPointParent;

    // Character controller shape.
    public float radius = 0.5f;
    public float height = 2f;
    public float stepOffset = 0.3f;
    public float slopeLimit = 45f;
    public Vector3 center = Vector3.zero;

    // Split copies.
    public Shader splitShader;
    public Color splitColor = Color.white;

    // Combo trail ghosts.
    public bool hasComboTrail = false;
    public GhostShader shaderType;
    public Color ghostColor = Color.white;

    // Weapon trails switched by animation events.
    public bool hasTrailEventController = false;
    public string[] TrailList;

    // Turret parts.
    public bool hasRotateBone = false;
    public string rotateBoneName;
    public bool hasShakePart = false;
    public string[] shakeParts;
}
