/*
 * Hands out pooled HeadUpDialogue instances for both the actor path and the transform path. The
 * HeroDialogMessageTip prefab is loaded once into a static field and reused by both. Each request
 * takes an instance from the pool, initialises it and returns it, or logs a warning and returns
 * null when no instance is produced.
 */
using UnityEngine;

public class HeadUpDialogueMgr {
    private static GameObject HeadUpDialogue_1 = null;
    private static WidgetPool<HeadUpDialogue> HeadUpDialoguePool_1 = new WidgetPool<HeadUpDialogue>(3);

    // Actor之间的HeadUpDialogue
    public static HeadUpDialogue RequireActorHeadUpDialogue(Actor _actor, string _content) {
        // 加载prefab
        HeadUpDialogue dialogue = null;

        if (null == HeadUpDialogue_1) {
            HeadUpDialogue_1 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroDialogMessageTip", false, true);
        }
        dialogue = UI3DWidgetManager.Require<HeadUpDialogue>(HeadUpDialoguePool_1, HeadUpDialogue_1);

        if (null == dialogue) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the HeadUpDialogue！");
            return null;
        }
        // Places the bubble 0.9 units above the actor's mount point on the y axis.
        float offset = 0.9f;
        dialogue.Init(_actor, new Vector3(0f, offset, 0f), _content);
        return dialogue;
    }

    // Transform之间的HeadUpDialogue
    public static HeadUpDialogue RequireActorHeadUpDialogue(Transform _transform, string _content, Vector3 _offset, float _duration) {
        // 加载prefab
        HeadUpDialogue dialogue = null;

        if (null == HeadUpDialogue_1) {
            HeadUpDialogue_1 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroDialogMessageTip", false, true);
        }
        dialogue = UI3DWidgetManager.Require<HeadUpDialogue>(HeadUpDialoguePool_1, HeadUpDialogue_1);

        if (null == dialogue) {
            CatDebugger.LogWarning("The Component doesn't exist,please create the HeadUpDialogue！");
            return null;
        }
        dialogue.Init(_transform, _offset, _content, _duration);
        return dialogue;
    } 
    public static void Recycle(HeadUpDialogue _lifeBar) {
        // Reached through HeadUpDialogue.Recycle, which also runs when an instance is destroyed.
        HeadUpDialoguePool_1.Recycle(_lifeBar, false);
    }

    public static void ClearAll()
    {
        HeadUpDialoguePool_1.Clear();
        // Dropping the cached prefab makes the next request load it again.
        HeadUpDialogue_1 = null;
    }
}
