using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 好友
/// </summary>
public class Go_ChatFriend : InfiniteItem
{
    /// <summary>
    /// 玩家名字
    /// </summary>
    private Text Txt_PlayerName;
    /// <summary>
    /// 玩家头像
    /// </summary>
    private Image Img_TeamIcon;
    /// <summary>
    /// 红点
    /// </summary>
    private Image Img_RedPoint;
    /// <summary>
    /// 按钮
    /// </summary>
    private Button Btn_Select;
    /// <summary>
    /// 在线图标
    /// </summary>
    private Image Img_Online;
    /// <summary>
    /// 离线图标
    /// </summary>
    private Image Img_Outline;
    /// <summary>
    /// 选择图标
    /// </summary>
    private Image Img_CheckMark;
    /// <summary>
    /// 在线
    /// </summary>
    private Text Txt_online;
    /// <summary>
    /// 离线
    /// </summary>
    private Text Txt_offline;
    /// <summary>
    /// 组队图标灰化
    /// </summary>
    private ImageEffect TeamIconImageEffect;
    /// <summary>
    /// 投录音高度缓存
    /// </summary>
    private float recorderHeight;

    /// <summary>
    /// 循环滚动Rect
    /// </summary>
    protected ChatFriendScrollView ChatFriendScrollRect;
    /// <summary>
    /// 聊天记录
    /// </summary>
    public ChatScrollView ChatScrollRect;
    /// <summary>
    /// Id of the player this row currently shows; compared against the selected private chat id to
    /// drive the checkmark and red point.
    /// </summary>
    private int playID;
    /// <summary>
    /// True once this row has joined the biz events; guards InitInfo so recycled rows do not
    /// subscribe twice.
    /// </summary>
    private bool IsBinding;
    /// <summary>
    /// 当前数据
    /// </summary>
    private ChatFriendData CurData;

    /// <summary>
    /// Caches the row height and resolves child controls by path; InitInfo may call this again when
    /// it runs before Unity has woken the row.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        recorderHeight = mRect.rect.height;
        ChatFriendScrollRect = scrollRect as ChatFriendScrollView;
        Txt_PlayerName = UGUITool.GetChildControl<Text>(gameObject, "Txt_PlayerName");
        Img_RedPoint = UGUITool.GetChildControl<Image>(gameObject, "Img_RedPoint");
        Btn_Select = UGUITool.GetChildControl<Button>(gameObject, "Btn_Select");
        Img_CheckMark = UGUITool.GetChildControl<Image>(gameObject, "Img_CheckMark");
        Img_Outline = UGUITool.GetChildControl<Image>(gameObject, "Img_Outline");
        Img_Online = UGUITool.GetChildControl<Image>(gameObject, "Img_Online");
        Img_TeamIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_TeamIconMask/Img_TeamIcon");
        TeamIconImageEffect = Img_TeamIcon.GetComponent<ImageEffect>();
        Txt_online = UGUITool.GetChildControl<Text>(gameObject, "Txt_online");
        Txt_offline = UGUITool.GetChildControl<Text>(gameObject, "Txt_offline");
        Btn_Select.onClick.AddListener(OnBtnSelect);
        IsBinding = false;
    }
    /// <summary>
    /// 设置绑定
    /// </summary>
    public void SetBinding()
    {
        IsBinding = false;
    }
    /// <summary>
    /// 释放数据
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Btn_Select.onClick.RemoveAllListeners();
        // Unhooks both biz events so a destroyed row is not called back through a dead reference.
        ChatFriendScrollRect.GetBiz().ChatFreindChannel -= SelectedChange;
        ChatFriendScrollRect.GetBiz().FreindRedPoint -= RedPoint;
    }
    /// <summary>
    /// 选择按钮点击
    /// </summary>
    private void OnBtnSelect()
    {
        // Clicking the already selected friend does nothing, so the chat list is not rebuilt for
        // no change.
        if (ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() != playID)
        {
            ChatFriendScrollRect.GetBiz().SetCurPrivateID(playID);
            ChatScrollRect.RefreshInfo(ChatFriendScrollRect.GetBiz().GetCurDataList());
            Img_RedPoint.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 选中谁改变
    /// </summary>
    private void SelectedChange()
    {
        bool isEqul = ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() == playID;
        Img_CheckMark.gameObject.SetActive(isEqul);
        // The online and offline markers show only when the row is not selected; the checkmark
        // takes their place.
        Img_Outline.gameObject.SetActive(!CurData.IsOnline && !isEqul);
        Img_Online.gameObject.SetActive(CurData.IsOnline && !isEqul);
    }
    /// <summary>
    /// 红点
    /// </summary>
    /// <param name="_playID"></param>
    private void RedPoint(int _playID)
    {
        // Lights the red point only for this row's player, only while that chat is not open, and
        // only if it is not already lit.
        if (!Img_RedPoint.IsActive() && ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() != playID && _playID == playID)
        {
            Img_RedPoint.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="_data"></param>
    public void InitInfo(ChatFriendData _data)
    {
        // Event hookup happens once per row instance; later calls only swap the shown data.
        if (!IsBinding)
        {
            if (ChatFriendScrollRect == null)
            {
                // A row filled before its own Awake has run would have a null scroll reference, so
                // setup is forced here first.
                Awake();
            }
            ChatFriendScrollRect.GetBiz().ChatFreindChannel += SelectedChange;
            ChatFriendScrollRect.GetBiz().FreindRedPoint += RedPoint;
            IsBinding = true;
        }
        playID = _data.PlayerId;
        Txt_PlayerName.text = _data.PlayName;
        RefActor refActor = RefActor.GetRefData(_data.PlayIcon);
        RefIcon.SetSprite(Img_TeamIcon, refActor.HeadIcon);
        Txt_online.gameObject.SetActive(_data.IsOnline);
        Txt_offline.gameObject.SetActive(!_data.IsOnline);
        if (!_data.IsOnline)
        {
            TeamIconImageEffect.BeginGray();
        }
        else
        {
            TeamIconImageEffect.EndGray();
        }
        // CurData must be set before SelectedChange, which reads IsOnline from it.
        CurData = _data;
        SelectedChange();
    }


    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        ChatFriendData nextData = ChatFriendScrollRect.GetNextItem();
        // A PlayerId of zero or less marks no further data, so the row is hidden instead of
        // filled.
        if (nextData.PlayerId > 0)
        {
            InitInfo(nextData);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        ChatFriendData nextData = ChatFriendScrollRect.GetLastItem();
        if (nextData.PlayerId > 0)
        {
            InitInfo(nextData);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
