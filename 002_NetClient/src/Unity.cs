/*
 * Collects static helpers and extension methods: scene loading through the LoadAssetBundle
 * singleton, a hero-model check on reference data, Animator clip overriding, legacy Animation
 * speed control, get-or-add component lookup, vector and color field setters, packed color
 * decoding and network reachability labels. The methods are independent of each other, except that
 * the speed helpers funnel into ChangeAnimationClipSpeed and the reset helpers call them with
 * speed 1.
 */
using UnityEngine;
using System.Security.Cryptography;

#region UnityExtensions
public static class Unity
{
    public const bool isPro = true;

    /// <summary>
    /// Replacement for the default LoadLevel behavior.
    /// </summary>
    public static AsyncOperation LoadLevel(string levelName, bool additive = false)
    {
        // Forwards to the LoadAssetBundle singleton, always passing false as its third argument.
        return Singleton<LoadAssetBundle>.Instance.LoadLevel(levelName, additive, false);
    }
    ///Refdata needed
    public static bool IsHeroModel(int _id)
    {
        RefActor m_ref = RefActor.GetRefData(_id);
        // Breakable actors are never hero models; otherwise model ids 101 to 199, or exactly 1151,
        // count, so 150 gives true and 200 gives false.
        if (m_ref.ActorType == EActorType.Breakable)
            return false;
        if ((m_ref.ModelId > 100 && m_ref.ModelId < 200) || m_ref.ModelId == 1151)
            return true;

        return false;
    }
    public static void ReplaceClip(this Animator animator, string clipName, AnimationClip overrideClip)
    {
        var aoc = animator.runtimeAnimatorController as AnimatorOverrideController;  // With Unity4 the base controller can be overriden multiple times, even the same one. By AO no rebind is required unlike in Legacy

        // When the controller is not yet an override, wrap the current one in a new override
        // controller so its clips can be replaced while the base stays underneath.
        if (aoc == null)
        {
            aoc = new AnimatorOverrideController();
            aoc.runtimeAnimatorController = animator.runtimeAnimatorController;
        }

        aoc[clipName] = overrideClip;

        // The assignment happens only in the newly wrapped case; an override controller that is
        // already attached picks up the indexer change in place.
        if (!ReferenceEquals(animator.runtimeAnimatorController, aoc) ||
            !(animator.runtimeAnimatorController is AnimatorOverrideController))
        { // force rebind if not overridden yet or another controller
            animator.runtimeAnimatorController = aoc;
        }
    }

    /// <summary>
    /// Same as the name-keyed overload, but the clip is looked up by its original AnimationClip
    /// reference.
    /// </summary>
    public static void ReplaceClip(this Animator animator, AnimationClip originalClip, AnimationClip overrideClip)
    {
        var aoc = animator.runtimeAnimatorController as AnimatorOverrideController;  // With Unity4 the base controller can be overriden multiple times, even the same one. By AO no rebind is required unlike in Legacy

        if (aoc == null)
        {
            aoc = new AnimatorOverrideController();
            aoc.runtimeAnimatorController = animator.runtimeAnimatorController;
        }

        aoc[originalClip] = overrideClip;

        if (!ReferenceEquals(animator.runtimeAnimatorController, aoc) ||
            !(animator.runtimeAnimatorController is AnimatorOverrideController))
        { // force rebind if not overridden yet or another controller
            animator.runtimeAnimatorController = aoc;
        }
    }

    /// <summary>
    /// Returns the first state that reports playing, or null when nothing plays; when several clips
    /// play, iteration order decides which one is returned.
    /// </summary>
    public static AnimationState GetPlayingAnimation(this Animation ani)
    {
        if (ani.isPlaying)
        {
            foreach (AnimationState state in ani)
            {
                if (ani.IsPlaying(state.name))
                    return state;
            }
        }
        return null;
    }

    public static void ChangeObjectAnimSpeed(this GameObject _object, string _name, float _speed)
    {
        Animation anim = _object.GetComponentInChildrenFast<Animation>();
        if (anim == null)
        {
            CatDebugger.LogError("animation doesn't exist.");
            return;
        }
        ChangeAnimationSpeed(anim, _name, _speed);

    }

    public static void ChangeObjectAnimSpeed(this GameObject _object, float _speed)
    {
        Animation anim = _object.GetComponentInChildrenFast<Animation>();
        if (anim == null)
        {
            CatDebugger.LogError("animation doesn't exist.");
            return;
        }
        ChangeAnimationSpeed(anim, _speed);
    }

    public static void ChangeAnimationSpeed(this Animation _anim, string _name, float _speed)
    {
        AnimationState state = _anim[_name];
        if (state == null)
        {
            CatDebugger.LogError(string.Format("the animation \"{0}\" doesn't exist", _name));
            return;
        }
        ChangeAnimationClipSpeed(state, _speed);
    }

    public static void ChangeAnimationSpeed(this Animation _anim, float _speed)
    {
        foreach (AnimationState state in _anim)
        {
            ChangeAnimationClipSpeed(state, _speed);
        }
    }

    public static void ChangeAnimationClipSpeed(this AnimationState _state, float _speed)
    {
        _state.speed = _speed;
    }

    public static void ResetAnimationSpeed(this Animation _anim)
    {
        ChangeAnimationSpeed(_anim, 1);
    }

    public static void ResetObjectAnimSpeed(this GameObject _object)
    {
        ChangeObjectAnimSpeed(_object, 1);
    }

    /// <summary>
    /// Get-or-add: with create false it returns null when the component is absent; with create true
    /// it adds one to the same GameObject.
    /// </summary>
    public static T GetComponent<T>(this GameObject go, bool create) where T : Component
    {
        T comp = go.GetComponent(typeof(T)) as T;
        if (create && comp == null)
        {
            comp = go.AddComponent(typeof(T)) as T;
        }
        return comp;
    }
    public static T GetComponent<T>(this Component component, bool create) where T : Component
    {
        T comp = component.GetComponent(typeof(T)) as T;
        if (create && comp == null)
        {
            comp = component.gameObject.AddComponent(typeof(T)) as T;
        }
        return comp;
    }

    //Set the x, y and z component of a vector individually. 
    public static Vector3 SetX(this Vector3 vector, float x)
    {
        vector.x = x;
        return vector;
    }
    public static Vector3 SetY(this Vector3 vector, float y)
    {
        vector.y = y;
        return vector;
    }
    public static Vector3 SetZ(this Vector3 vector, float z)
    {
        vector.z = z;
        return vector;
    }
    public static Vector2 SetX(this Vector2 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    public static Color SetAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    /// <summary>
    /// Reads a packed RGBA value with red in the top byte and alpha in the lowest, so 0xFF000080
    /// gives red 1, green 0, blue 0 and alpha 128/255, about 0.5.
    /// </summary>
    public static Color Uint2Color(uint _color)
    {
        uint r = (_color >> 24) & 0xFF;
        uint g = (_color >> 16) & 0xFF;
        uint b = (_color >> 8) & 0xFF;
        uint a = _color & 0xFF;

        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }

    public static string GetPlatFormName()
    {
        // Always reports the same platform name, whatever the device.
        return "android";
    }

    public static string GetNetTypeName()
    {
        // LAN or Wi-Fi reachability gives Local, mobile data gives Carrier, and no reachability
        // gives None.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            return "Local";
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            return "Carrier";

        return "None";
    }
    public static bool IsWellNetwork()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}//Unity
#endregion
