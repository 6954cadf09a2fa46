/*
 * Speech bubbles that float over actors and are pooled. DialogueDbubbleMgr lazily loads the
 * prefab, takes a bubble from a pool, reads the vertical offset from general config and calls
 * SetDialogueContent, which sizes the background to the text. Each frame the bubble tracks the
 * actor's mount point and counts its three-second life down, then returns itself to the pool.
 * ClearAll empties the pool and drops the prefab, so the next request loads it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueDbubble : FollowGameObject
{
    string content = string.Empty;
    float lifeTime = 3;

    Image imgBg;
    Text MText;
    RectTransform rectBg;
    RectTransform rectTxt;

    Font font;
    int fontSize;
    CharacterInfo characterInfo;
    float width;

    protected override void OnAwake()
    {
        base.OnAwake();
        imgBg = GetComponentInChildren<Image>();
        rectBg = imgBg.GetComponent<RectTransform>();

        MText = GetComponentInChildren<Text>();
        rectTxt = MText.GetComponent<RectTransform>();

        font = MText.font;
        fontSize = MText.fontSize;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (followObj != null)
        {
            // On the UI layer the world point is converted to canvas space and local z is
            // flattened to 0. On the UI3D layer the bubble stays in world space and copies the
            // main camera's rotation so it faces the view.
            if (gameObject.layer == Layer.UILayer)
            {
                transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset);
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
            }
            else if (gameObject.layer == Layer.UI3DLayer)
            {
                transform.position = followObj.position + offset;
                transform.rotation = CameraManager.MainCamera.transform.rotation;
            }
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            // The bubble is handed back to the pool once its life time is over.
            Recycle();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        DialogueDbubbleMgr.Recycle(this);
    }

    public void SetDialogueContent(Actor _actor, Vector3 _offset, string _content)
    {
        followObj = _actor.MountPoint;
        offset = _offset;

        width = 0;

        // Reset on every reuse, since a pooled bubble keeps the counter it ended with.
        lifeTime = 3;

        MText.text = _content;

        string str = _content;
        // Glyphs must be in the font texture before GetCharacterInfo can report their widths.
        font.RequestCharactersInTexture(str, fontSize, FontStyle.Normal);

        for (int i = 0; i < str.Length; i++)
        {
            font.GetCharacterInfo(str[i], out characterInfo, fontSize);
            width += characterInfo.width;
        }

        // Background width is the summed glyph widths plus the text rect's left and right insets,
        // while the height is kept. For example, 120 of glyphs with offsetMin.x 10 and offsetMax.x
        // -10 gives a width of 140.
        rectBg.sizeDelta = new Vector2(width + Mathf.Abs(rectTxt.offsetMin.x) + Mathf.Abs(rectTxt.offsetMax.x), rectBg.sizeDelta.y);
    }

    public void Recycle()
    {
        DialogueDbubbleMgr.Recycle(this);
    }
}

public class DialogueDbubbleMgr
{
    static GameObject prefab = null;

    static WidgetPool<DialogueDbubble> dialogueDbubblePool = new WidgetPool<DialogueDbubble>(10);

    public static DialogueDbubble RequireDialogueDbubble(Actor _actor, string _content)
    {
        if (prefab == null)
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("DialogueDbubble", false, true);
        }

        DialogueDbubble dialogueDbubble = UI3DWidgetManager.Require(dialogueDbubblePool, prefab);

        if (dialogueDbubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the dialogueDbubble！");
            return null;
        }

        float dialogueDbubbleOffset = RefGeneral.GetFloatValue("DialogueDbubbleOffset");
        dialogueDbubble.SetDialogueContent(_actor, new Vector3(0, dialogueDbubbleOffset, 0), _content);
        return dialogueDbubble;
    }

    public static void Recycle(DialogueDbubble _dialogueDbubble)
    {
        dialogueDbubblePool.Recycle(_dialogueDbubble);
    }

    public static void ClearAll()
    {
        dialogueDbubblePool.Clear();
        prefab = null;
    }
}
