/*
 * Drives one cell in the upgrade list. The cell shows either a card or global skill in the card
 * layout, or a trap in the trap layout, depending on which InitInfo overload ran last. Each
 * InitInfo switches the layout, sets the lock masks from IsActive, drops earlier subscriptions and
 * subscribes to the item's level, so Updateinfo redraws the level, shard bar and red point. Unless
 * IsShow is set, the cell also listens to the shared selection in its biz. A click writes the
 * cell's item into that selection, every listening cell toggles its highlight, and the upgrade
 * window opens.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

/// <summary>
/// 地图战姬功能升级卡牌项
/// </summary>
public class Go_UGCBuildingCardItem : MonoBehaviour, IPointerClickHandler
{
    //卡牌item控件
    private GameObject Go_TrapItem;
    private Image Img_TrapSelected;
    private Image Img_TrapBuilding;
    private Text Txt_TrapLevel;
    private Image Img_TrapMask;
    private Image Img_TrapLevelBg;

    //card item
    private GameObject Go_CardItem;
    private Image Img_Selected;
    private Image Img_Frame;
    private Slider Pgb_Shard;
    private Image Foreground;
    private Image Img_Icon;
    private Text Txt_Level;
    private Image Img_IconMask;//遮罩 锁定
    private Image Img_LevelBg;
    private Image Img_RoundNumbase;
    private Text Txt_RoundNum;
    private Image Img_ArrowMax;
    private Text Txt_Shard;
    private Image Img_RedPoint;

    //红点
    private Image Img_TrapRedPoint;

    /// <summary>
    /// When true the cell is display-only: it does not listen to the selection, clicks do nothing
    /// and red points stay hidden. InitInfo only ORs inactivity into it, so once set it stays set
    /// for this instance unless outside code clears it.
    /// </summary>
    public bool IsShow;
    /// <summary>
    /// Selection holders shared by the cells. Biz serves card and global-skill cells and TrapBiz
    /// serves trap cells; this class reads them only when IsShow is false.
    /// </summary>
    private UGCBuildingCardBiz Biz;
    private UGCBuildingTrapBiz TrapBiz;

    private UGCItem Iteminfo;

    /// <summary>
    /// Handles from every UniRx subscription this cell holds. DisposeSubscribe disposes them
    /// together on re-init and on destroy.
    /// </summary>
    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    private GameObject UpgradeEffects;
    /// <summary>
    /// Set by whichever InitInfo ran last, and chooses the trap or card path in Updateinfo,
    /// OnPointerClick and ChaneSelect.
    /// </summary>
    private bool IsTrap;//是否为奇巧

    /// <summary>
    /// 初始化事件
    /// </summary>
    void Awake()
    {
        // Both layouts are looked up once here, so the prefab must contain Go_CardItem and
        // Go_TrapItem with these child paths; InitInfo only toggles which one is active.
        Go_CardItem = transform.Find("Go_CardItem").gameObject;
        Img_Frame = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_Frame");
        Img_Selected = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_Selected");
        Pgb_Shard = UGUITool.GetChildControl<Slider>(Go_CardItem, "Pgb_Shard");
        Foreground = UGUITool.GetChildControl<Image>(Go_CardItem, "Pgb_Shard/Foreground");
        Img_Icon = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_Icon");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_CardItem, "Img_Levelbase/Txt_Level");
        Img_LevelBg = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_LevelBg");
        Img_RoundNumbase = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_RoundNumbase");
        Txt_RoundNum = UGUITool.GetChildControl<Text>(Go_CardItem, "Img_RoundNumbase/Txt_RoundNum");
        Img_ArrowMax = UGUITool.GetChildControl<Image>(Go_CardItem, "Pgb_Shard/Img_ArrowMax");
        Txt_Shard = UGUITool.GetChildControl<Text>(Go_CardItem, "Pgb_Shard/Txt_Shard");
        Img_IconMask = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_IconMask");
        Img_RedPoint = UGUITool.GetChildControl<Image>(Go_CardItem, "Img_RedPoint");
        //奇巧预制体
        Go_TrapItem = transform.Find("Go_TrapItem").gameObject;
        Img_TrapSelected = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapSelected");
        Img_TrapBuilding = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapBuilding");
        Txt_TrapLevel = UGUITool.GetChildControl<Text>(Go_TrapItem, "Txt_TrapLevel");
        Img_TrapMask = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapMask");
        Img_TrapLevelBg = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapLevelBg");
        Img_TrapRedPoint = UGUITool.GetChildControl<Image>(Go_TrapItem, "Img_TrapRedPoint");

        // Registered here and removed in OnDestroy, so the red-point handler lives as long as the
        // component.
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
    }
    /// <summary>
    /// 刷新红点
    /// </summary>
    /// <param name="_objs"></param>
    private void RefreshPrompt(params object[] _objs)
    {
        // Only a trap item reaches the trap branch; with no InitInfo call yet, Iteminfo is null
        // and nothing is refreshed.
        if (Iteminfo is UGCItemCard)
        {
            UGCItemCard item = Iteminfo as UGCItemCard;
            Img_RedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);
        }
        else if (Iteminfo is UGCItemGlobalSkill)
        {
            UGCItemGlobalSkill item = Iteminfo as UGCItemGlobalSkill;
            Img_RedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);
        }
        else if (Iteminfo is UGCItemTrap)
        {
            UGCItemTrap item = Iteminfo as UGCItemTrap;
            Img_TrapRedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);
        }
    }
    /// <summary>
    /// 绑定事件 监听选中改变
    /// </summary>
    private void AddSubscribe(bool _IsTrap = false)
    {
        // Reads Biz or TrapBiz according to the flag, so the matching biz must have been stored by
        // InitInfo first.
        if (!_IsTrap)
        {
            // Every card cell subscribes to the same CurItemCard, so one selection change reaches
            // all of them and ChaneSelect lights only the matching cell.
            subscribe.Add(Biz.CurItemCard.Subscribe(x =>
            {
                ChaneSelect(x);
            }));
        }
        else
        {
            subscribe.Add(TrapBiz.CurItemCard.Subscribe(x =>
            {
                ChaneSelect(x);
            }));
        }
    }
    /// <summary>
    /// 刷新相关数据
    /// </summary>
    /// <param name="_vale"></param>
    private void Updateinfo(int _vale)
    {
        if (IsTrap == false)
        {
            UpfateUGCItemCard(Iteminfo);
        }
        else
        {
            // A locked trap keeps the mask and hidden level text set by InitInfo, so nothing is
            // redrawn until it is active.
            if (Iteminfo.IsActive())
            {
                UGCItemTrap item = Iteminfo as UGCItemTrap;
                Img_TrapRedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);
                Txt_TrapLevel.text = string.Format("Lv.{0}", Iteminfo.mLevel.Value);
            }
        }
    }
    /// <summary>
    /// 刷新卡牌 技能
    /// </summary>
    /// <param name="_info"></param>
    private void UpfateUGCItemCard(UGCItem _info)
    {
        // Anything that is not a UGCItemCard is treated as a UGCItemGlobalSkill; Updateinfo calls
        // this only for non-trap cells.
        if (_info is UGCItemCard)
        {
            UGCItemCard item = _info as UGCItemCard;
            RefMosterCard refdata = item.GetRefData();
            Txt_Level.text = (string.Format("Lv.{0}", item.GetItemLevel()));
            // Rarity indexes both color tables and picks the frame sprite; for example, cardRare 3
            // gives Adorn_Outer_edgeFrame_03.
            Txt_Level.color = Constant.CardFontQualityColor[refdata.cardRare];

            Img_LevelBg.color = Constant.CardQualityColor[refdata.cardRare];
            Txt_RoundNum.text = refdata.cardRound.ToString();
            RefIcon.SetSprite(Img_Frame, string.Format("Adorn_Outer_edgeFrame_0{0}", refdata.cardRare));
            RefIcon.SetSprite(Img_Icon, refdata.cardIcon);

            // With 30 shards and cardCost 50, this picks bar_02, sets the slider to 0.6, shows
            // 30/50 and hides the arrow. With 60 shards the ratio is 1.2, which the Slider clamps
            // to its maximum; bar_01 shows, and so does the arrow if one more level can be added.
            string _ResName = item.mFragmentNum.Value < refdata.cardCost
              ? "Exp_progress-bar_02"
              : "Exp_progress-bar_01";

            RefIcon.SetSprite(Foreground, _ResName);

            Img_ArrowMax.gameObject.SetActive(item.mFragmentNum.Value >= refdata.cardCost && item.CanAddItemLevel(1));

            Pgb_Shard.value = (float)item.mFragmentNum.Value / refdata.cardCost;
            // Once CanAddItemLevel(1) is false, the count is replaced by Max whatever the shard
            // total.
            Txt_Shard.text = !item.CanAddItemLevel(1)
            ? "Max" : string.Format("{0}/{1}", item.mFragmentNum.Value, refdata.cardCost);

            Img_RedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);//红点
        }
        else
        {
            UGCItemGlobalSkill item = _info as UGCItemGlobalSkill;
            RefUGCGlobalSkill refdata = item.GetRefData();
            Txt_Level.text = (string.Format("Lv.{0}", item.GetItemLevel()));
            Txt_Level.color = Constant.CardFontQualityColor[refdata.skillRare];
            Img_LevelBg.color = Constant.CardQualityColor[refdata.skillRare];
            // Global skills have no round count, so the round badge that card cells show is hidden
            // here.
            Img_RoundNumbase.gameObject.SetActive(false);
            RefIcon.SetSprite(Img_Frame, string.Format("Adorn_Outer_edgeFrame_0{0}", refdata.skillRare));
            RefIcon.SetSprite(Img_Icon, refdata.Icon);

            string _ResName = item.mFragmentNum.Value < refdata.cardCost
              ? "Exp_progress-bar_02"
              : "Exp_progress-bar_01";
            RefIcon.SetSprite(Foreground, _ResName);

            Img_ArrowMax.gameObject.SetActive(item.mFragmentNum.Value >= refdata.cardCost && item.CanAddItemLevel(1));

            Pgb_Shard.value = (float)item.mFragmentNum.Value / refdata.cardCost;
            Txt_Shard.text = !item.CanAddItemLevel(1)
            ? "Max" : string.Format("{0}/{1}", item.mFragmentNum.Value, refdata.cardCost);

            Img_RedPoint.gameObject.SetActive(item.CanUpgrade() && !IsShow);//红点
        }
    }
    /// <summary>
    /// 解绑事件
    /// </summary>
    public void DisposeSubscribe()
    {
        // Disposing ends each subscription, and clearing the list afterwards keeps a later call
        // from disposing the same handles again.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    void OnDestroy()
    {
        // Both the UniRx handles and the message registration are released, so neither calls into
        // a destroyed cell.
        DisposeSubscribe();
        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
    }
    /// <summary>
    /// 初始化函数奇巧
    /// </summary>
    /// <param name="_iteminfo"></param>
    /// <param name="_biz"></param>
    public void InitInfo(UGCItemTrap _iteminfo, UGCBuildingTrapBiz _biz = null)
    {
        // A null item leaves the cell untouched, keeping its previous item, layout and
        // subscriptions.
        if (_iteminfo == null)
        {
            return;
        }

        TrapBiz = _biz;
        Iteminfo = _iteminfo;

        Go_CardItem.SetActive(false);
        Go_TrapItem.SetActive(true);

        RefUGCTrap dataTrap = _iteminfo.GetRefData();
        RefIcon.SetSprite(Img_TrapBuilding, dataTrap.trapIcon);
        //三个遮罩
        Txt_TrapLevel.gameObject.SetActive(Iteminfo.IsActive());
        Img_TrapLevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Img_TrapMask.gameObject.SetActive(!Iteminfo.IsActive());

        IsTrap = true;

        IsShow = IsShow || !Iteminfo.IsActive();

        // Old subscriptions must go before new ones are added, or a reused cell would keep
        // reacting to its previous item's level and selection.
        DisposeSubscribe();

        // A locked trap makes IsShow true, so it never joins the selection and a click cannot open
        // the upgrade window for it.
        if (!IsShow) AddSubscribe(IsTrap);

        // Updateinfo runs on each emission of the item's level, which is how the level text and
        // red point follow upgrades.
        subscribe.Add(Iteminfo.mLevel.Subscribe(x =>
        {
            Updateinfo(x);
        }));
    }

    /// <summary>
    /// Shows the card layout. The icon, shard bar and level text are drawn by the mLevel
    /// subscription through Updateinfo rather than here.
    /// </summary>
    public void InitInfo(UGCItemCard _iteminfo, UGCBuildingCardBiz _biz = null, bool _isactive = false)
    {
        if (_iteminfo == null)
        {
            return;
        }

        Biz = _biz;
        Iteminfo = _iteminfo;

        Go_CardItem.SetActive(true);
        Go_TrapItem.SetActive(false);

        IsTrap = false;

        // An inactive card becomes display-only, so a locked card shows the mask and ignores
        // clicks.
        IsShow = IsShow || !Iteminfo.IsActive();

        Img_LevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Txt_Level.gameObject.SetActive(Iteminfo.IsActive());
        Img_Frame.gameObject.SetActive(Iteminfo.IsActive());
        Img_IconMask.gameObject.SetActive(!Iteminfo.IsActive());
        // Here the round badge follows IsActive; the global-skill overload leaves it to
        // UpfateUGCItemCard, which hides it.
        Img_RoundNumbase.gameObject.SetActive(Iteminfo.IsActive());

        DisposeSubscribe();

        if (!IsShow) AddSubscribe(IsTrap);

        subscribe.Add(Iteminfo.mLevel.Subscribe(x =>
        {
            Updateinfo(x);
        }));
    }
    /// <summary>
    /// 初始化函数千姬效果
    /// </summary>
    /// <param name="_iteminfo"></param>
    /// <param name="_biz"></param>
    public void InitInfo(UGCItemGlobalSkill _iteminfo, UGCBuildingCardBiz _biz = null, bool _isactive = false)
    {
        if (_iteminfo == null)
        {
            return;
        }
        Biz = _biz;
        Iteminfo = _iteminfo;

        Go_CardItem.SetActive(true);
        Go_TrapItem.SetActive(false);

        IsTrap = false;

        IsShow = IsShow || !Iteminfo.IsActive();

        Img_LevelBg.gameObject.SetActive(Iteminfo.IsActive());
        Txt_Level.gameObject.SetActive(Iteminfo.IsActive());
        Img_Frame.gameObject.SetActive(Iteminfo.IsActive());
        Img_IconMask.gameObject.SetActive(!Iteminfo.IsActive());

        DisposeSubscribe();

        if (!IsShow) AddSubscribe(IsTrap);

        subscribe.Add(Iteminfo.mLevel.Subscribe(x =>
        {
            Updateinfo(x);
        }));

    }
    /// <summary>
    /// 点击事件 选中并打开升级界面
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Display-only cells ignore clicks.
        if (!IsShow)
        {
            if (IsTrap == false)
            {
                // Writing Iteminfo into the shared selection makes every subscribed cell run
                // ChaneSelect, which moves the highlight to this cell before the upgrade window
                // opens with the same biz.
                if (Biz.CurItemCard.Value != Iteminfo) Biz.CurItemCard.Value = Iteminfo;

                if (Biz.CurItemCard.Value != null)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCUpgradeWin", Biz);
                }
            }
            else
            {
                // Trap cells use TrapBiz in the same way and pass it to the same UGCUpgradeWin.
                if (TrapBiz.CurItemCard.Value != Iteminfo) TrapBiz.CurItemCard.Value = Iteminfo;
                if (TrapBiz.CurItemCard.Value != null)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCUpgradeWin", TrapBiz);
                }
            }
        }
    }
    /// <summary>
    /// 改变选中状态
    /// </summary>
    /// <param name="_data"></param>
    void ChaneSelect(UGCItem _data)
    {
        if (!IsTrap)
        {
            // A null selection leaves the highlight as it was instead of clearing it.
            if (_data != null)
            {
                Img_Selected.gameObject.SetActive(_data == Iteminfo);
            }
        }
        else
        {
            if (_data != null)
            {
                Img_TrapSelected.gameObject.SetActive(_data == Iteminfo);
            }
        }

    }
}
