/*
 * Lets the player pick a guild icon from a grid and serves two flows, chosen by the type of
 * windowBiz. With a GuildCreateWinBiz the choice is stored locally and the window closes at once.
 * Otherwise the biz is treated as a GuildOperationBiz, a modify request is sent, and the window
 * closes only when that request succeeds. Each GuildIcon entry keeps just the biz that matches its
 * flow. Closing always reopens the guild management window and removes every click listener added
 * during subscribe.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会图标修改Win层控制类
/// </summary>
public class GuildIconChangeWin : UIBaseWindow, IEscapeClickHandler
{
    //关闭按钮
    private Button btnClose;
    //公会图片选择Panel
    private GridLayoutGroup gridGuildIcons;
    //公会图片选择Group
    private Button[] btnGuildIcons;
    //公会图片选择类数组
    private GuildIcon[] guildIconArr;
    //公会创建业务逻辑
    private GuildCreateWinBiz Createbiz;
    //公会操作处理业务逻辑
    private GuildOperationBiz OperationBiz;

    /// <summary>
    /// Gui初始化绑定
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildCreate/Btn_Close");
        gridGuildIcons = UGUITool.GetChildControl<GridLayoutGroup>(gameObject, "Go_GuildCreate/Go_GuildIconMask/Go_GuildIconSelect");
        // Child buttons map by position to icon ids starting at 1.
        btnGuildIcons = gridGuildIcons.GetComponentsInChildren<Button>();
        guildIconArr = new GuildIcon[btnGuildIcons.Length];
        for (int i = 0; i < btnGuildIcons.Length; i++)
        {
            guildIconArr[i] = new GuildIcon();
            guildIconArr[i].btn = btnGuildIcons[i];
            guildIconArr[i].btn.transform.FindChild("Img_Selected").gameObject.SetActive(false);
        }

    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        //初始化所有Icon选择界面
        for (int i = 0; i < btnGuildIcons.Length; i++)
        {
            // Init is called on every subscribe and adds a listener each time; OnPreClose removes
            // these again.
            guildIconArr[i].Init(i + 1, windowBiz);

            RefIcon.SetSprite(guildIconArr[i].btn.transform.FindChild("Img_Icon").GetComponent<Image>(), "GuildIcon_" + (i + 1).ToString());
            guildIconArr[i].btn.transform.FindChild("Img_Selected").gameObject.SetActive(false);
        }
        int curGuildIconId = 0;
        // Any biz that is not a GuildCreateWinBiz is cast to GuildOperationBiz, so the window
        // expects one of these two types.
        if (windowBiz is GuildCreateWinBiz)//Create
        {
            Createbiz = windowBiz as GuildCreateWinBiz;
            curGuildIconId = Createbiz.GetCurGuildIconId();
        }
        else //OperationBiz
        {
            OperationBiz = windowBiz as GuildOperationBiz;
            curGuildIconId = OperationBiz.GetCurGuildIconId();
        }
        // Ids are one-based, so id 4 highlights element 3.
        guildIconArr[curGuildIconId - 1].btn.transform.FindChild("Img_Selected").gameObject.SetActive(true);
    }
    /// <summary>
    ///提示窗打开后调用
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();    

        // This runs on every close, whichever flow opened the window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());

            
        btnClose.onClick.RemoveAllListeners();

        foreach (GuildIcon icon in guildIconArr)
        {
            icon.btn.onClick.RemoveAllListeners();
        }
      
        
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    /// <summary>
    /// Esc键点击事件
    /// </summary>
    /// <returns>The escape click.</returns>
    public bool OnEscapeClick()
    {
        // Returns true only while the window is open, after requesting its close.
        if (base.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildIconChangeWin");
    }
    /// <summary>
    /// 公会图标选择类
    /// </summary>
    internal class GuildIcon
    {
        public Button btn;
        public int iconIndex;
        public GuildCreateWinBiz Createbiz;
        public GuildOperationBiz OperationBiz;


        public void Init(int _iconIndex, CatBizBase _biz)
        {
            iconIndex = _iconIndex;
            // The other biz field is cleared so that a reference left from an earlier opening
            // cannot send a click down the other branch.
            if (_biz is GuildCreateWinBiz)//Create
            {
                Createbiz = _biz as GuildCreateWinBiz;
                OperationBiz = null;
            }
            else //OperationBiz
            {
                OperationBiz = _biz as GuildOperationBiz;
                Createbiz = null;
            }
            btn.onClick.AddListener(BtnIconSelect_OnClick);
        }

        /// <summary>
        /// 修改公会图标的反馈事件
        /// </summary>
        /// <param name="_isOk"></param>
        private void ModifyGuildIconCallBack(bool _isOk)
        {
            // On failure nothing happens and the window stays open, so the player can pick again.
            if(_isOk)
            {
                //提示一个小弹窗 修改成功"公会徽章已修改"
                GameMessage.TipsMessage(GameMessage.GetLang("GuildIconEditSucceed"));
                
                Singleton<UIWindowController>.Instance.CloseWindow("GuildIconChangeWin");
            }
        }
        /// <summary>
        /// 点击Icon选择时
        /// </summary>
        private void BtnIconSelect_OnClick()
        {
            // The create path is checked first and returns, so no server request is made while a
            // guild is being created.
            if (Createbiz != null)
            {
                Createbiz.UpdateGuildIconId(iconIndex);
                //关闭窗口
                Singleton<UIWindowController>.Instance.CloseWindow("GuildIconChangeWin");
                return;
            }

            if (OperationBiz != null)
            {
                // The window stays open until the callback reports success.
                OperationBiz.ModifyGuildIcon(iconIndex,ModifyGuildIconCallBack);
            }

        }

    }
}
