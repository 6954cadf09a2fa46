/*
 * Runs the treasure-robbing window. On init it finds its controls under fixed child paths, and
 * after open it wires the buttons and the RobBiz events. It builds one icon row per RobBiz compose
 * model. Selecting a row stores selCurrentID and selIcon in RobBiz, shows the fragment layout
 * keyed by the model's fragment count, and greys the compose button unless that shard set is
 * complete. RobBiz.isActionEnd works as an input lock: while it is true, exit and icon clicks are
 * ignored; composing sets it, and reconnecting or closing clears it. The record classes at the end
 * recycle scroll rows and fill each one from a RobingRecordItemModel supplied by the scroll view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;

public class RobWin : UIBaseWindow, IEscapeClickHandler
{

    Button btnExit;
    Button btnHelp;
    Button btnDimond;
    Button btnEnergy;
    Button btnSynthesis;
    Button btnOneKeyRob;
    Button btnRobRecord;
    Button btnAvoidWar;
    Button btnExitHelpWin;
    /// <summary>
    /// 钻石
    /// </summary>
    Text diamondText;
    /// <summary>
    /// 精力
    /// </summary>
    Text energyText;
    Text battleValueText;
    /// <summary>
    /// 免战时间
    /// </summary>
    Text remainingTimeText;

    ScrollRect scrollView;
    LayoutGroup layoutGroup;
    ImageEffect composeBtnEffect;


    GameObject helpWin;
    GameObject battleValueTip;
    GameObject tipWin;


    /// <summary>
    /// Fragment layout that is showing now. SetCurrentLayout hides the old one when it switches,
    /// and SortItem hides it when rows are removed, so it must already be set before the list
    /// shrinks.
    /// </summary>
    RobFragmentLayout currentLayout;
    /// <summary>
    /// Row whose selection mark is on. SetCurrentIcon turns the mark off before moving it to
    /// another row.
    /// </summary>
    RobIconItem currentIcon;

    /// <summary>
    /// Keyed by fragment count, not by name: each layoutName entry n is stored under n + 1. Keys
    /// are therefore 3 to 6, and a model with 3 fragments shows Go_Quality_2. Any count outside 3
    /// to 6 makes SetCurrentLayout throw KeyNotFoundException.
    /// </summary>
    Dictionary<int, RobFragmentLayout> fragmentLayouts;
    int[] layoutName = { 2, 3, 4, 5 };

    /// <summary>
    /// Assigned in InitFragmentList, which AddSubscribe calls. OnAfterOpen and Update read it, so
    /// that assignment must happen first.
    /// </summary>
    private RobBiz winBiz;

    /// <summary>
    /// Loaded only when the fragment list is non-empty; SortItem clones it for every new row.
    /// </summary>
    GameObject prefab;

    /// <summary>
    /// Countdown container. SetVisiable hides it once the war-free time reaches zero and shows it
    /// while time remains.
    /// </summary>
    GameObject timeGo;

    /// <summary>
    /// Every Find result here is dereferenced straight away, so a renamed child path throws during
    /// init instead of leaving a null field.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
       
        GameObject controlRoot = transform.Find("Go_Rob").gameObject;

        btnExit = UGUITool.GetChildControl<Button>(controlRoot, "Btn_Back");
        btnHelp = UGUITool.GetChildControl<Button>(controlRoot, "Btn_RuleDescription");
        btnOneKeyRob = UGUITool.GetChildControl<Button>(controlRoot, "Go_BtnList/Btn_Auto");
        btnSynthesis = UGUITool.GetChildControl<Button>(controlRoot, "Go_BtnList/Btn_Compound");
        btnRobRecord = UGUITool.GetChildControl<Button>(controlRoot, "Btn_Record");
        btnAvoidWar = UGUITool.GetChildControl<Button>(controlRoot, "Btn_Warfree");
        btnDimond = UGUITool.GetChildControl<Button>(controlRoot, "Go_Top/Go_Diamond/Img_Add");
        btnEnergy = UGUITool.GetChildControl<Button>(controlRoot, "Go_Top/Go_Vigor/Img_Add");

        diamondText = UGUITool.GetChildControl<Text>(controlRoot, "Go_Top/Go_Diamond/Txt_Num");
        energyText = UGUITool.GetChildControl<Text>(controlRoot, "Go_Top/Go_Vigor/Txt_Num");
        battleValueText = UGUITool.GetChildControl<Text>(controlRoot, "Go_Power/Go_TotalPower/Txt_Power");
        remainingTimeText = UGUITool.GetChildControl<Text>(controlRoot, "Go_TimeLeft/Txt_Num");

        timeGo = controlRoot.transform.Find("Go_TimeLeft").gameObject;
        
        helpWin = transform.Find("Go_RuleDescription").gameObject;
        btnExitHelpWin = UGUITool.GetChildControl<Button>(helpWin, "Btn_Mask");

        // Points to the same Go_PressTip object that tipWin is set to below; the press handlers
        // toggle it through tipWin.
        battleValueTip = controlRoot.transform.Find("Go_Power/Go_PressTip").gameObject;

        GameObject composeBtn = btnSynthesis.transform.Find("Img_Btn").gameObject;
        composeBtnEffect = UGUITool.AddMissingComponent<ImageEffect>(composeBtn);

        GameObject go_Power = controlRoot.transform.Find("Go_Power").gameObject;

        tipWin = go_Power.transform.Find("Go_PressTip").gameObject;

        GameObject costBtn = controlRoot.transform.Find("Go_Power/Go_TotalPower/Img_Bg").gameObject;
        ImageAction btnEvent = UGUITool.AddMissingComponent<ImageAction>(costBtn.gameObject);
        // Pressing the power background shows the tip and releasing it hides it, so the tip stays
        // up only while the pointer is held down.
        btnEvent.SetPressEvent(0, BtnCostOnPointerDown, BtnCostOnPointerUp);

        scrollView = UGUITool.GetChildControl<ScrollRect>(controlRoot, "Go_TreasureList");

        fragmentLayouts = new Dictionary<int, RobFragmentLayout>();
        for (int i = 0; i < layoutName.Length; i++)
        {
            GameObject fragmentLayout = controlRoot.transform.Find("Go_Shard/Go_Quality_" + layoutName[i]).gameObject;
            RobFragmentLayout layoutBehaviour = UGUITool.AddMissingComponent<RobFragmentLayout>(fragmentLayout);
            // Every layout starts hidden; SetCurrentLayout activates exactly one when a row is
            // selected.
            layoutBehaviour.gameObject.SetActive(false);
            fragmentLayouts.Add(layoutName[i] + 1, layoutBehaviour);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnDimond.onClick.AddListener(OnBtnDimondClick);
        btnEnergy.onClick.AddListener(OnBtnEneryClick);
        btnExit.onClick.AddListener(OnBtnExitClick);
        btnHelp.onClick.AddListener(OnBtnHelpClick);
        btnOneKeyRob.onClick.AddListener(OnBtnOneKeyRobClick);
        btnSynthesis.onClick.AddListener(OnBtnSynthesisClick);
        btnRobRecord.onClick.AddListener(OnBtnRobRecordClick);
        btnAvoidWar.onClick.AddListener(OnBtnAvoidWarClick);
        btnExitHelpWin.onClick.AddListener(OnBtnExitHelpWinClick);

        // These handlers are removed in OnPreClose, so each open adds them only once.
        winBiz.ItemOnClickEvent += ItemOnClickEvent;
        winBiz.ComposeOkEvent += ComposeOkEvent;
        winBiz.OnReconnected += OnReconnected;

        // Combat power is written once at open; nothing in this class refreshes it later.
        battleValueText.text = Singleton<CharacterMgr>.Instance.CombatPower.ToString();

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondCountChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnVigorCountChange(x)));


        // The quick-rob-end message flips this window's visibility through OnHideEvent; it is
        // unregistered in OnPreClose.
        MsgSender.RegisterMsg(SendType.RobQuickEnd, OnHideEvent);
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitFragmentList();
    }

    /// <summary>
    /// The cast yields null if windowBiz is not a RobBiz, and the next line then throws. With an
    /// empty list the method returns before itemList is created, so itemList stays null, which
    /// SetCurrentIcon checks for.
    /// </summary>
    private void InitFragmentList()
    {
        winBiz = windowBiz as RobBiz;
        if (winBiz.GetRobFragmentList().Count <= 0)
        {
            return;
        }

        layoutGroup = UGUITool.GetChildControl<LayoutGroup>(scrollView.gameObject, "Go_Layout");
        prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_TreasureListItem_Win_Rob", false, true);

        //初始化视图
        RobIconItem[] itemArr = layoutGroup.GetComponentsInChildren<RobIconItem>();
        // Rows already under the layout are reused, so SortItem builds from scratch only when
        // there are none.
        itemList = new List<RobIconItem>(itemArr);

        SortItem(winBiz.GetRobFragmentList());
    }

    List<RobIconItem> itemList;
    /// <summary>
    /// Builds rows on the first call; later calls resize the rows to list.Count and re-initialise
    /// every one. Example: with 5 rows and 3 models, dis is 2, so the first two rows are destroyed
    /// and dropped, and the remaining 3 get list[0..2]. With 3 rows and 5 models, dis is -2, so 2
    /// new rows are cloned. The stored selection is then restored from RobBiz.
    /// </summary>
    public void SortItem(List<RobComposeItemModel> list)
    {
        //当没有物件时刷新
        if (itemList.Count <= 0)
        {
            //构建
            for (int i = 0; i < list.Count; i++)
            {
                RobComposeItemModel model = list[i];
                GameObject iconObject = Instantiate(prefab);

                UGUITool.SwitchParent(layoutGroup.transform, iconObject.transform);

                RobIconItem behaviour = UGUITool.AddMissingComponent<RobIconItem>(iconObject);
                behaviour.init(winBiz, model, i);
                itemList.Add(behaviour);
            }

            SetComposeBtnState(winBiz.selIcon);
            SetCurrentIcon(winBiz.selIcon);
            SetCurrentLayout(winBiz.selCurrentID);

            return;
        }

        //当物件大于本身有的时候
        int dis = itemList.Count - list.Count;
        if (dis < 0)
        {
            for (int i = 0; i < Mathf.Abs(dis); i++)
            {
                GameObject iconObject = Instantiate(prefab);

                UGUITool.SwitchParent(layoutGroup.transform, iconObject.transform);

                // New rows are not initialised here; the loop after the resize initialises every
                // row, new ones included.
                RobIconItem behaviour = UGUITool.AddMissingComponent<RobIconItem>(iconObject);
                itemList.Add(behaviour);
            }
        }
        else 
        {
            for (int i = 0; i < dis; i++)
            {
                currentLayout.gameObject.SetActive(false);

                // Rows are removed from the front. Destroy and RemoveAt are kept in separate loops
                // because removing entries while indexing by i would shift which rows get
                // destroyed.
                Destroy(itemList[i].gameObject);          
            }
            for (int i = 0; i < dis; i++)
            {
                itemList.RemoveAt(0);
            }
        }

        // After the resize, itemList.Count equals list.Count, so list[i] is always in range here.
        for (int i = 0; i < itemList.Count; i++)
        {
            RobIconItem item = itemList[i];
            item.init(winBiz, list[i], i);
        }

        // selIcon may point past the new row count; SetCurrentIcon then logs an error and leaves
        // no row marked.
        SetComposeBtnState(winBiz.selIcon);
        SetCurrentIcon(winBiz.selIcon);
        SetCurrentLayout(winBiz.selCurrentID);
    }

    private void OnBtnDimondClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    /// <summary>
    /// 精力回满
    /// </summary>
    private void OnBtnEneryClick()
    {
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz bizData = new ItemPurchaseBiz(shopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", bizData);
    }

    private void OnBtnExitClick()
    {
        // Leaving is blocked while the compose lock is held.
        if (winBiz.isActionEnd)
        {
            return;
        }
        // Closes the press tips and this window by its class name, then reopens the resource and
        // main windows.
        Singleton<UIWindowController>.Instance.CloseWindow("PressTipsWin");
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }

    private void OnBtnHelpClick()
    {
        //弹出帮助面板
        helpWin.SetActive(true);
    }

    private void OnBtnOneKeyRobClick()
    {
        
    }

    private void OnBtnSynthesisClick()
    {
        UGUITool.IgnoreRaycast(btnSynthesis.gameObject, 0.5f);

        // Composes the fragment selected in RobBiz. The checks run in order: the set must be
        // complete, the backpack must have room, and no action may be running.
        var model = winBiz.GetRobFragmentModelWithItemId(winBiz.selCurrentID);
        
        if (model.IsComplete)
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1f);
                return;
            }
            if (!winBiz.isActionEnd)
            {
                // The lock is taken before the animation starts, so repeated compose, exit and row
                // clicks are ignored until something clears isActionEnd.
                winBiz.isActionEnd = true;
                // The compose request is sent only when the layout animation calls back, not when
                // the button is clicked.
                currentLayout.ShowAnimation(delegate { winBiz.ShardComposeReq(model.GetComposeID); });
            }
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RobShardNotEnough"), 200, 1f);
        }
    }

    private void OnBtnRobRecordClick()
    {
        UGUITool.IgnoreRaycast(btnRobRecord.gameObject, 0.5f);
        winBiz.GetRobRecordReq();
    }

    private void OnBtnAvoidWarClick()
    {
        UGUITool.IgnoreRaycast(btnAvoidWar.gameObject, 0.5f);
        // The avoid-war list is prepared on the shared RobBiz before the window that receives that
        // same object is opened.
        winBiz.SetAvoidWarList();
        Singleton<UIWindowController>.Instance.OpenWindow("RobAvoidWarWin", winBiz);
    }

    private void OnBtnExitHelpWinClick()
    {
        helpWin.SetActive(false);
    }

    private void BtnCostOnPointerDown()
    {
        tipWin.SetActive(true);
    }

    private void BtnCostOnPointerUp()
    {
        tipWin.SetActive(false);
    }

    private void OnDiamondCountChange(int diamondCount)
    {
        diamondText.text = diamondCount.ToString();
    }

    private void OnVigorCountChange(int vigor)
    {
        // Shows current over maximum, for example 30/120. The limit is read only when vigor
        // changes, so a change to the limit alone does not redraw the text.
        energyText.text = vigor + "/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
    }

    /// <summary>
    /// id is the fragment item id and index is the row index. Both are written back to RobBiz, so
    /// later SortItem calls and the compose button use this selection.
    /// </summary>
    private void ItemOnClickEvent(int id, int index)
    {
        if (winBiz.isActionEnd)
        {
            return;
        }
        SetComposeBtnState(index);
        SetCurrentLayout(id);
        SetCurrentIcon(index);

        winBiz.selCurrentID = id;
        winBiz.selIcon = index;
    }

    /// <summary>
    /// Greys the compose button unless the shard set at that row index is complete.
    /// </summary>
    public void SetComposeBtnState(int index)
    {
        if (winBiz.ItemShardIsComplete(index))
        {
            composeBtnEffect.EndGray();
        }
        else
        {
            composeBtnEffect.BeginGray();
        }
    }
    /// <summary>
    /// The layout is chosen by how many fragments the model has. Its effects are cleared only when
    /// it goes from hidden to shown, but Init runs on every call so the layout always shows the
    /// given model.
    /// </summary>
    public void SetCurrentLayout(int id)
    {
        var model = winBiz.GetRobFragmentModelWithItemId(id);
        var layout = fragmentLayouts[model.GetFragmentList.Count];
        if (layout != currentLayout)
        {
            if (currentLayout)
            {
                currentLayout.gameObject.SetActive(false);
            }
            currentLayout = layout;
        }
        if (!currentLayout.gameObject.activeSelf)
        {
            currentLayout.CLearUiEffect();
            currentLayout.gameObject.SetActive(true);
        }

        currentLayout.Init(winBiz, model);
    }
    /// <summary>
    /// The old mark is cleared before the index checks, so an out-of-range index leaves no row
    /// marked. A negative index is not caught and throws.
    /// </summary>
    public void SetCurrentIcon(int index)
    {
        if (currentIcon != null)
        {
            currentIcon.SetSelVisible(false);
        }
        if (itemList == null)
        {
            CatDebugger.LogError("夺宝置换icon位置出错： itemList 为空");
            return;
        }
        if (index >= itemList.Count)
        {
            CatDebugger.LogError("夺宝置换icon位置出错：" + index + " : " + itemList.Count);
            return;
        }
        currentIcon = itemList[index];
        currentIcon.SetSelVisible(true);
    }

    /// <summary>
    /// On success codes the payload is the new list of compose models and the rows are rebuilt from
    /// it. Other codes are ignored.
    /// </summary>
    private void ComposeOkEvent(object _object, NetClient.InCodes code)
    {
        switch (code)
        {
            case NetClient.InCodes.ShardRobRepeatOk:
            case NetClient.InCodes.ShardComposeOk:
                {
                    SortItem((List<RobComposeItemModel>)_object);
                }
                break;

            case NetClient.InCodes.ShardRobQuickOk:
                {
                    // Flips visibility instead of setting it, as OnHideEvent does, so the result
                    // depends on how many flips came before it.
                    gameObject.SetActive(!gameObject.activeSelf);
                    SortItem((List<RobComposeItemModel>)_object);
                }
                break;
        }
        
    }
 

    /// <summary>
    /// After reconnection both flags are cleared so the window takes input again.
    /// </summary>
    private void OnReconnected()
    {
        winBiz.isActionEnd = false;
        winBiz.isRobing = false;
    }

    void OnHideEvent(params object[] _objs)
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    /// <summary>
    /// Removes button listeners and biz handlers and clears the biz. The lock is reset after Clear,
    /// so the next open starts unlocked.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnOneKeyRob.onClick.RemoveAllListeners();
        btnSynthesis.onClick.RemoveAllListeners();
        btnRobRecord.onClick.RemoveAllListeners();
        btnAvoidWar.onClick.RemoveAllListeners();
        btnDimond.onClick.RemoveAllListeners();
        btnEnergy.onClick.RemoveAllListeners();
        btnExitHelpWin.onClick.RemoveAllListeners();
        btnExit.onClick.RemoveAllListeners();

        winBiz.ItemOnClickEvent -= ItemOnClickEvent;
        winBiz.ComposeOkEvent -= ComposeOkEvent;
        winBiz.OnReconnected -= OnReconnected;
        winBiz.Clear();

        winBiz.isActionEnd = false;

        if (currentLayout)
        {
            currentLayout.gameObject.SetActive(false);
        }

        MsgSender.UnregisterMsg(SendType.RobQuickEnd, OnHideEvent);

        GameMessage.ClosePressTips();

        GameMessage.CloseEquipToolTip();
    }

    /// <summary>
    /// true means the war-free time has run out, so the countdown is hidden; false shows it. The
    /// argument is returned so Update can use this call as its stop condition.
    /// </summary>
    bool SetVisiable(bool isVisiable)
    {
        if (isVisiable)
        {
            if (timeGo.activeSelf)
            {
                timeGo.SetActive(false);
            }
        }
        else
        {
             if (!timeGo.activeSelf)
            {
                timeGo.SetActive(true);
            }
        }
        return isVisiable;
    }
    
    /// <summary>
    /// changeTime counts down only while it is at least zero, so it stops just below zero.
    /// avoidWarTime is static on RobBiz and shared by every window. Example: at 3600.7 seconds the
    /// text shows int 3600; once it is at or below zero, the countdown hides and stops decreasing.
    /// </summary>
    protected override void Update()
    {
        if (winBiz != null && winBiz.changeTime >= 0)
        {
            winBiz.changeTime -= Time.deltaTime;
        }
        if (winBiz == null || SetVisiable(RobBiz.avoidWarTime <= 0))
        {
            return;      
        }
        RobBiz.avoidWarTime -= Time.deltaTime;

        remainingTimeText.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)(RobBiz.avoidWarTime));
        
    }


    /// <summary>
    /// When the window is open and help is hidden, this acts like the back button; it returns false
    /// if the lock blocked leaving. Otherwise it hides help and returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened && helpWin.activeSelf == false)
        {
            OnBtnExitClick();
            return !winBiz.isActionEnd;
        }

        helpWin.SetActive(false);
        return false;
    }

}

/// <summary>
/// Shared base for robbing scroll rows. Awake casts scrollRect to RobingScrollView, so the cast
/// throws if the row sits in any other scroll rect type.
/// </summary>
public class RobingInfiniteItem : InfiniteItem
{
    private RobingInfiniteItem item;
    private Vector3 vec;
    protected RobingScrollView scrollView;
    protected override void Awake()
    {
        base.Awake();
        item = transform.GetComponent<RobingInfiniteItem>();
        vec = item.transform.localPosition;
        scrollView = (RobingScrollView)scrollRect;
    }
}

/// <summary>
/// Recycled row in the robbing record list that shows one robbing round.
/// </summary>
public class RobingRecordItem : RobingInfiniteItem
{
    
    //备用数据
    private List<GameObject> extraList = new List<GameObject>();
    //夺宝的轮数
    private Text robingIndexText;
    //图标
    private Image icon;
    private Image unicon;
    private Image imgFrame;
    //数量
    private Text textNum;


    protected override void Awake()
    {
        base.Awake();

        robingIndexText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Round/Txt_Times");

        GameObject extraItem = transform.Find("Go_ExtraRewardList").gameObject;
        // One slot per child, looked up by the name Go_Reward_0 plus a 1-based index, so child
        // names must follow that pattern or Find returns null and this throws.
        for (int i = 0; i < extraItem.transform.childCount; i++)
        {
            extraList.Add(extraItem.transform.Find("Go_Reward_0" + (i + 1)).gameObject);
        }

        GameObject iconItem = transform.Find("Go_RewardShard").gameObject;

        icon = UGUITool.GetChildControl<Image>(iconItem.gameObject, "Img_Icon");
        unicon = UGUITool.GetChildControl<Image>(iconItem.gameObject, "Img_Failure");
        imgFrame = UGUITool.GetChildControl<Image>(iconItem.gameObject, "Img_Frame");
        textNum = UGUITool.GetChildControl<Text>(iconItem.gameObject, "Txt_Num");
    }

    /// <summary>
    /// Slot 0 holds the rob reward when it is positive; gain items then fill the following slots in
    /// order, and any slots left over are hidden. Example: a reward of 50, 2 gain items and 4 slots
    /// puts the reward in slot 0, the items in slots 1 and 2, and hides slot 3.
    /// </summary>
    public void InitRecord(RobingRecordModel.RobingRecordItemModel itemModel)
    {
        //记录
        robingIndexText.text = itemModel.GetIndex.ToString();
        //额外奖励的初始值
        int forIndex = 0;
        // When the reward is zero or less, forIndex stays 0 and slot 0 is reused for gain items.
        if (itemModel.GetRobReward > 0)
        {
            forIndex = 1;
            if (!extraList[0].activeSelf)
            {
                extraList[0].SetActive(true);
            }
            Image extraIcon = UGUITool.GetChildControl<Image>(extraList[0], "Img_Icon");
            Text extraText = UGUITool.GetChildControl<Text>(extraList[0], "Txt_Num");
            RefUniformItem itemData = RefUniformItem.GetRefdata(2);
            RefIcon.SetSprite(extraIcon, itemData.Icon);
            extraText.text = itemModel.GetRobReward.ToString();
        }

        int gainItemIndex = 0;
        for (int i = forIndex; i < extraList.Count; i++)
        {
            Image extraIcon;
            Image extraImg;
            Text extraText;
            // An empty item set hides every slot from forIndex onward.
            if (itemModel.GetGainItemBatch._item_set.Count > 0)
            {
                extraIcon = UGUITool.GetChildControl<Image>(extraList[i], "Img_Icon");
                extraImg = UGUITool.GetChildControl<Image>(extraList[i], "Img_Frame");
                extraText = UGUITool.GetChildControl<Text>(extraList[i], "Txt_Num");
                if (gainItemIndex < itemModel.GetGainItemBatch._item_set.Count)
                {
                    if (!extraList[i].activeSelf)
                    {
                        extraList[i].SetActive(true);
                    }
                    int id = itemModel.GetGainItemBatch._item_set[gainItemIndex]._item_id;
                    extraText.text = itemModel.GetGainItemBatch._item_set[gainItemIndex]._quantity.ToString();
                    RefUniformItem itemData = RefUniformItem.GetRefdata(id);
                    RefIcon.SetSprite(extraIcon, itemData.Icon);
                    // Only Normal and Shard frame types set a frame. Other types keep whatever
                    // sprite the recycled slot already had.
                    switch ((ItemFrameType)itemData.FrameType)
                    {
                        case ItemFrameType.Normal: RefIcon.SetSprite(extraImg, string.Format("equipQualityFrame_{0}", itemData.Quality)); break;
                        case ItemFrameType.Shard: RefIcon.SetSprite(extraImg, string.Format("shardQualityFrame_{0}", itemData.Quality)); break;
                    }
       
                    gainItemIndex++;
                }
                else if (extraList[i].activeSelf)
                {
                    extraList[i].SetActive(false);
                }

            }
            else if (extraList[i].activeSelf)
            {
                extraList[i].SetActive(false);
            }
        }


        //主要奖励
        if (itemModel.GetRobSuccess)
        {
            RefUniformItem itemData = RefUniformItem.GetRefdata(itemModel.GetFragmentId);
            RefIcon.SetSprite(icon,itemData.Icon);
            icon.gameObject.SetActive(true);
            imgFrame.gameObject.SetActive(true);
            unicon.gameObject.SetActive(false);
            textNum.text = "1";
            switch ((ItemFrameType)itemData.FrameType)
            {
                case ItemFrameType.Normal: RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", itemData.Quality)); break;
                case ItemFrameType.Shard: RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", itemData.Quality)); break;
            }

        }
        else
        {
            textNum.text = string.Empty;
            unicon.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            imgFrame.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Called when the row is recycled toward the end of the list. A null next model means the data
    /// has run out, so the row is hidden instead of filled.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        RobingRecordModel.RobingRecordItemModel model = scrollView.GetNextItem();
        if (model == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        InitRecord(model);
    }
    /// <summary>
    /// Same as DoFirstToLast but for the opposite direction, taking the previous model from the
    /// scroll view.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        RobingRecordModel.RobingRecordItemModel model = scrollView.GetLastItem();
        if (model == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        InitRecord(model);
    }
}

/// <summary>
/// Holds one robbing session: one item model per round, plus a stop code and an overall success
/// flag.
/// </summary>
public class RobingRecordModel
{
    public List<RobingRecordItemModel> list = new List<RobingRecordItemModel>();

    public class RobingRecordItemModel
    {
        //抢夺玩家的名字
        string robName;
        //抢夺碎片的奖励
        int robReward;
        //被抢碎片的id
        int fragmentId;
        //消费的能量
        int costEnery;
        //抢夺物品的位置
        int index;
        //抢夺是否成功
        bool robSuccess;
        /// <summary>
        /// 其他额外奖励
        /// </summary>
        NetClient.GainItemBatch reward;

        public string GetRobName
        {
            get
            {
                return robName;
            }

            set
            {
                robName = value;
            }
        }

        public int GetRobReward
        {
            get
            {
                return robReward;
            }

            set
            {
                robReward = value;
            }
        }

        public int GetFragmentId
        {
            get
            {
                return fragmentId;
            }

            set
            {
                fragmentId = value;
            }
        }

        /// <summary>
        /// Read-only; only SetOtherItem sets this value.
        /// </summary>
        public int GetCostEnery
        {
            get
            {
                return costEnery;
            }
        }

        public int GetIndex
        {
            get
            {
                return index;
            }

            set
            {
                index = value;
            }
        }

        public bool GetRobSuccess
        {
            get
            {
                return robSuccess;
            }

            set
            {
                robSuccess = value;
            }
        }

        public NetClient.GainItemBatch GetGainItemBatch
        {
            get
            {
                return reward;
            }

            set
            {
                reward = value;
            }
        }

        /// <summary>
        /// Only Energy items are recorded, as the negated quantity: a quantity of -5 gives a cost
        /// of 5. Items of every other type are ignored.
        /// </summary>
        public void SetOtherItem(NetClient.OtherItem otherItem)
        {
            //物品为体力
            RefUniformItem itemData = RefUniformItem.GetRefdata(otherItem._item_id);
            ItemType type = itemData.ItemType;
            switch (type)
            {
                case ItemType.Energy:
                    {
                        costEnery = 0 - otherItem._quantity;
                    }
                    break;
            }
        }
    }

    public int GetStopCode
    {
        get
        {
            return stopCode;
        }

        set
        {
            stopCode = value;
        }
    }

    public bool GetRobSuccess
    {
        get
        {
            return robSuccess;
        }

        set
        {
            robSuccess = value;
        }
    }

    int stopCode;
    bool robSuccess;

    /// <summary>
    /// Indexes the list directly, so an out-of-range index throws ArgumentOutOfRangeException.
    /// </summary>
    public RobingRecordItemModel GetItemModel(int index)
    {
        return list[index];
    }

    public void AddItemModel(RobingRecordItemModel model)
    {
        list.Add(model);
    }
}
