using UnityEngine;

/// <summary>
/// The component on the Game/GameBase object that Launch creates: the game's base object, kept
/// across scene loads, and the settings the loaders read from it.
/// </summary>
public class GameBase : SingletonMonoBehaviour<GameBase>
{
    /// <summary>
    /// Set on the GameBase prefab for devices with plenty of memory: then loaded bundles, AI
    /// records and window assets stay in memory between stages instead of being unloaded.
    /// </summary>
    public bool plentifulMem = false;

    /// <summary>
    /// Set when the product service answers that this client's region is not served; the game
    /// must not go on to log in then.
    /// </summary>
    public static bool s_IpIntercept = false;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
