/*
 * Hands out pooled UI text and sprite-text widgets from four static WidgetPools: chat text, normal
 * text, sprite text and chat sprite text. Each Require method loads its prefab through
 * LocalAssetMgr the first time it is needed, asks its pool for an instance built from that prefab,
 * and logs a warning and returns null if none comes back; the matching Recycle method returns the
 * widget to the same pool. CleanSpriteText and ClearAll empty pools and drop prefab references, so
 * the next Require loads the prefab again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteTextPoolMgr
{

    #region Dis

    public static Text RequireChatText()
    {
        Text _text = null;
        // The prefab reference is null at start and after a clear, and either case triggers the
        // load here.
        if (null == chatTextPrefab)
        { chatTextPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_MainWorldChat", false, true); }
        _text = chatTextPool.Require(null, chatTextPrefab, true);
        // Callers must check for null, since a null result from the pool is logged and then passed
        // on.
        if (null == _text)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the text！");
            return null;
        }
        return _text;
    }
    public static void RecycleChatText(Text _text)
    {
        chatTextPool.Recycle(_text, false);
    }

    public static Text RequireNormalText()
    {
        Text _text = null;
        if (null == normalTextPrefab)
        { normalTextPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("NormalTextPrefab", false, true); }
        _text = normalTextPool.Require(null, normalTextPrefab, true);
        if (null == _text)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the text！");
            return null;
        }
        return _text;
    }
    public static void RecycleNormalText(Text _text)
    {
        normalTextPool.Recycle(_text, false);
    }
    public static Transform RequireSpriteText()
    {
        Transform _image = null;
        if (null == spriteTextPrefab)
        { spriteTextPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("SpriteTextPrefab", false, true); }
        _image = spriteTextPool.Require(null, spriteTextPrefab, true);
        if (_image == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the obj！");
            return null;
        }
        return _image;
    }

    public static void RecycleSpriteText(Transform _image)
    {
        spriteTextPool.Recycle(_image, false);
    }

    public static Transform RequireChatSpriteText()
    {
        Transform _image = null;
        if (null == spriteTextChatPrefab)
        { spriteTextChatPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("SpriteMainWorldChat", false, true); }
        _image = spriteTextChatPool.Require(null, spriteTextChatPrefab, true);
        if (_image == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the obj！");
            return null;
        }
        return _image;
    }

    public static void RecycleChatSpriteText(Transform _image)
    {
        spriteTextChatPool.Recycle(_image, false);
    }

    private static GameObject chatTextPrefab = null;
    private static WidgetPool<Text> chatTextPool = new WidgetPool<Text>(5);

    private static GameObject normalTextPrefab = null;
    private static WidgetPool<Text> normalTextPool = new WidgetPool<Text>(10);

    private static GameObject spriteTextPrefab = null;
    private static WidgetPool<Transform> spriteTextPool = new WidgetPool<Transform>(20);

    private static GameObject spriteTextChatPrefab = null;
    private static WidgetPool<Transform> spriteTextChatPool = new WidgetPool<Transform>(10);

    /// <summary>
    /// Resets only the plain sprite-text pool and its prefab; the chat sprite pool and both text
    /// pools keep their contents.
    /// </summary>
    public static void CleanSpriteText()
    {
        spriteTextPrefab = null;
        spriteTextPool.Clear();
    }

    #endregion

    /// <summary> 清理池子资源 </summary>
    public static void ClearAll()
    {
        // Empties every pool before dropping the prefab references, so all four Require methods
        // reload their prefabs on their next call.
        normalTextPool.Clear();
        chatTextPool.Clear();
        spriteTextPool.Clear();
        spriteTextChatPool.Clear();

        normalTextPrefab = null;
        chatTextPrefab = null;
        spriteTextPrefab = null;
        spriteTextChatPrefab = null;
    }
}
