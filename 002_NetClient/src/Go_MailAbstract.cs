/*
 * A mailbox list row that shows one MailData: sender, title, send date, an item preview, and read
 * and selected backgrounds. InitInfo binds the mail and a MailBoxBiz. It replaces the subscription
 * to biz.CurMail, which drives the selection highlight, and the subscription to either IsRead for
 * plain mail or IsGetObtain for item mail. It then fills in the labels. Sender and headline may
 * arrive as "type,text", where type 0 marks text as a localization key. A click selects this mail
 * in biz, then either asks the server to mark unread plain mail as read or opens the mail through
 * biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class Go_MailAbstract : MonoBehaviour, IPointerClickHandler
{
    //物品数量
    private Text txtItemNum;
    //物品数量背景
    private Image imgItemNum;
    //边框
    private Image imgFrame;
    //图片
    private Image imgItem;
    private Image imgItemBg;  //装备的背景
    private Image imgRedPoint;//未读红点
    //领取状态
    private Image imgUnGet;
    private Image imgGet;
    private Text txtMailTitle;
    private Text txtAddresser;
    private Text txtTime;

    private GameObject goBGSelected;
    private GameObject goBGSeen;

    private MailBoxBiz biz;

    public MailData data;
    [NonSerialized]
    public GameObject goMail;
    



    List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Holds whichever of the IsRead or IsGetObtain subscriptions belongs to the bound mail. It is
    /// replaced on each InitInfo and disposed on destroy.
    /// </summary>
    IDisposable getChage;

    void Awake()
    {
        goMail = transform.Find("Go_Mail").gameObject;
        imgRedPoint = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_RedPoint");
        imgUnGet = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_UnGet");
        imgGet = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Get");

        imgItemNum = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_ItemNum");
        imgFrame = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Frame");
        imgItem = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Item");
        imgItemBg = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_ItemBg");

        txtMailTitle = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_MailTitle");
        txtAddresser = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_Addresser");
        txtTime = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_Time");

        goBGSelected = transform.Find("Go_Mail/Go_BG-Selected").gameObject;
        goBGSeen = transform.Find("Go_Mail/Go_BG-Seen").gameObject;
    }

    private void SetDefault()
    {
        RefIcon.SetSprite(imgItem, "Icon_Quest_DailyQuest");
        RefIcon.SetSprite(imgItemBg, "equipQualityBG_1");
        RefIcon.SetSprite(imgFrame, "equipQualityFrame_1");
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="_data"></param>
    public void InitInfo(MailData _data,MailBoxBiz _biz)
    {
        // When either argument is null, nothing changes and the row keeps showing its previous
        // mail.
        if (_data == null || _biz == null)
        {
            return;
        }
        if(getChage != null)
        {
            getChage.Dispose();
        }
        biz = _biz;
        data = _data;

        // Dropping the old CurMail subscription first stops a reused row from reacting to a
        // previous biz.
        DisposeSubscribe();
        AddSubscribe();

        if (data.mailitemType == MailitemType.None)
        {
            // Subscribe fires at once, so the red point and the seen background are set during
            // InitInfo and again whenever IsRead changes.
            getChage = _data.IsRead.Subscribe(x => ChangeReadState());
            SetDefault();
        }
        else
        {
            // ChangeState has an empty body, so for item mail this subscription changes nothing on
            // screen.
            getChage = _data.IsGetObtain.Subscribe(x => ChangeState());

            // Only the first attached item is previewed; FrameType 1 chooses shard frames, and
            // other values choose equip frames.
            if (data.MainItem.Count > 0)
            {
                RefUniformItem uniformItem = RefUniformItem.GetRefdata(data.MainItem[0].ItemID);
                RefIcon.SetSprite(imgItem, uniformItem.Icon);
                if (uniformItem.FrameType == 1)
                {
                    RefIcon.SetSprite(imgFrame, "shardQualityFrame_" + uniformItem.Quality);
                }
                else
                {
                    RefIcon.SetSprite(imgFrame,"equipQualityFrame_" + uniformItem.Quality);
                }
                RefIcon.SetSprite(imgItemBg, "equipQualityBG_" + uniformItem.Quality);
            }
            else
            {
                SetDefault();
            }
        }



        string[] strBefore = _data.SenderName.Split(',');
        int typeBefore = 1;

        // Example: "0,Key" shows the localized Key. "1,Name" shows the whole raw string including
        // the prefix. Text with no comma or a non-numeric prefix is shown unchanged.
        if (int.TryParse(strBefore[0],out typeBefore) && strBefore.Length >= 2)
        {
            txtAddresser.text = typeBefore != 0 ? (GameMessage.GetLang("MailFromText") + string.Format(": {0}", _data.SenderName)) : (GameMessage.GetLang("MailFromText") + string.Format(": {0}", GameMessage.GetLang(strBefore[1])));
        }
        else
        {
            txtAddresser.text = GameMessage.GetLang("MailFromText") + string.Format(": {0}", _data.SenderName);
        }
        string[] str = _data.Headline.Split(',');
        int type = 1;

        if (int.TryParse(str[0], out type) && str.Length >= 2)
        {
            // Unlike the sender, a nonzero title type shows only the text after the first comma.
            // Anything after a second comma is dropped.
            txtMailTitle.text = type != 0 ? (str[1]) : (GameMessage.GetLang(str[1]));
        }
        else
        {
            txtMailTitle.text = _data.Headline;
        }

        // The date has no zero padding, so the third month of the year prints as 3.
        txtTime.text = string.Format("{0}-{1}-{2}", _data.SendTime.Year, _data.SendTime.Month, _data.SendTime.Day);
    }

    private void AddSubscribe()
    {
        subscribe.Add(biz.CurMail.Subscribe(x => ChaneSelect(x)));
    }

    public void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    /// <summary>
    /// 更改被选中状态
    /// </summary>
    /// <param name="_data"></param>
    private void ChaneSelect(MailData _data)
    {
        // A null CurMail leaves the highlight as it was rather than clearing it.
        if (biz.CurMail.Value != null)
        {
            goBGSelected.SetActive((biz.CurMail.Value == data));
        }
    }

    /// <summary>
    /// 点击响应
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (biz.CurMail.Value != data)
        {
            biz.CurMail.Value = data;
        }
        if (biz.CurMail.Value != null)
        {
            // Unread plain mail triggers a server read request in place of OpenMail. All other
            // cases open the mail directly.
            if(!data.IsRead.Value && data.mailitemType == MailitemType.None)
            {
                biz.mailBoxNet.ReadMail(data.Mail_Id);
            }
            else
            {
                biz.OpenMail();
            }
        }
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    private void ChangeState()
    {
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    private void ChangeReadState()
    {
        // The red point and the seen background are always opposite: unread shows the point, and
        // read shows the background.
        imgRedPoint.gameObject.SetActive(!data.IsRead.Value);
        goBGSeen.SetActive(data.IsRead.Value);
    }

    void OnDestroy()
    {
        if (getChage != null)
        {
            getChage.Dispose();
            // Nulled so a later dispose check does not touch an already released subscription.
            getChage = null;
        }
    }

}
