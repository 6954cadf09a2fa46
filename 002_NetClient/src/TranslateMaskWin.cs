/*
 * Covers the screen with a background, a progress bar and text while a dungeon loads, then fades
 * them out and closes itself. OnPreOpen subscribes to load-progress and load-finished messages.
 * Progress messages move the bar, and the finished message starts the per-frame fade in Update.
 * When the fade reaches zero the window asks the controller to close it, and OnAfterClose drops
 * both subscriptions and announces that the mask has disappeared.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class TranslateMaskWin : UIBaseWindow
{
    private Image m_ImgBg;
    private Image m_ImgProcessBg;
    private Image m_ImaProcessBackground1;
    private Slider m_SliderProcess;
    private Text m_TxtProcessNum;
    private Text m_TxtContent;
    private bool isDungeonLoadFinished;
    public float speed = 0.4f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_ImgBg = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");
        m_ImgProcessBg = UGUITool.GetChildControl<Image>(gameObject, "Go_ResourceLoad/Background_01");
        m_ImaProcessBackground1 = UGUITool.GetChildControl<Image>(gameObject, "Go_ResourceLoad/Prg_ResourceLoading/Background");
        m_TxtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_TextLayout/Txt_Text1");
        m_SliderProcess = UGUITool.GetChildControl<Slider>(gameObject, "Go_ResourceLoad/Prg_ResourceLoading");
        m_TxtProcessNum = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Tips/Txt_Num");

        if (m_ImgBg != null)
        {
            // The progress background sprite is assigned under the same null check as the main
            // background, and both sprites pivot at their bottom-left corner.
            Texture2D tex = Resources.Load("Game/UI/LoadingResources/Bg_TranslateMask_01", typeof(Texture2D)) as Texture2D;
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            m_ImgBg.sprite = sprite;
          
            tex = Resources.Load("Game/UI/LoadingResources/Exp_progress-bar_02", typeof(Texture2D)) as Texture2D;
            sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            m_ImaProcessBackground1.sprite = sprite;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Reset on every open, so a reused window does not start fading before the new load
        // finishes.
        isDungeonLoadFinished = false;
        MsgSender.RegisterMsg(SendType.DungeonLoadFinished, OnDungeonLoadFinished);
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }

    // 加载资源时-传入进来的资源加载进度
    private void OnLoadResource(params object[] _objs)
    {
        // The first argument must be a boxed int, because the unboxing cast throws for any other
        // type. The slider gets the value scaled to 0..1 while the label shows it unscaled, so 45
        // gives 0.45 and "45%", and 120 gives a full bar but "120%".
        int percent = (int)_objs[0];

        // 记录资源加载的进度
        m_SliderProcess.value = Mathf.Clamp01(percent * 0.01f);
        m_TxtProcessNum.text = percent.ToString() + "%";
    }

    void OnDungeonLoadFinished(params object[] objs)
    {
        isDungeonLoadFinished = true;
    }

    protected override void Update()
    {
        // 副本加载完成-背景慢慢消失
        if (isDungeonLoadFinished)
        {
            float alpha = m_ImgBg.color.a;
            // The background's alpha drives every faded element. At speed 0.4, a fully opaque
            // background takes 2.5 seconds to vanish.
            alpha -= Time.deltaTime * speed;
            if (alpha < 0)
            {
                // Clamping to exactly zero is what lets the equality check below fire and close
                // the window.
                alpha = 0;
            }

            Color tempColor = m_ImgBg.color;
            tempColor.a = alpha;
            m_ImgBg.color = tempColor;

            tempColor = m_ImgProcessBg.color;
            tempColor.a = alpha;
            m_ImgProcessBg.color = tempColor;

            tempColor = m_TxtProcessNum.color;
            tempColor.a = alpha;
            m_TxtProcessNum.color = tempColor;

            tempColor = m_TxtContent.color;
            tempColor.a = alpha;
            m_TxtContent.color = tempColor;

            tempColor = m_ImaProcessBackground1.color;
            tempColor.a = alpha;
            m_ImaProcessBackground1.color = tempColor;

            if (alpha == 0)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("TranslateMaskWin",true);
            }
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Pairs with the registration in OnPreOpen, so each open adds only one handler of each
        // kind.
        MsgSender.UnregisterMsg(SendType.DungeonLoadFinished, OnDungeonLoadFinished);
        MsgSender.SendMsg(SendType.TranslateMaskDisapeared);
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }
}
