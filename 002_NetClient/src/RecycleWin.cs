/*
 * Runs a recycle window with two tabs, one for equipment and one for card shards. The window lists
 * the backpack items for the active tab, follows the shared selection in RecycleBiz.selectList,
 * previews the combined decompose yield and sends the decompose request. RefreshWindow is the main
 * refresh path: it sets the tab visuals, rebuilds itemList through RefeshList, rebuilds
 * curTypeList through OnSelectChange and redraws the yield preview through RefreshResolveItem. On
 * the shard tab the amount to decompose is curNum, which the add and minus buttons and the slider
 * keep between 1 and maxNum; it scales both the preview and the request. OnAfterOpen attaches the
 * listeners and the RecycleSelectChange message, and OnPreClose detaches them. After a successful
 * decompose the window refreshes, plays an effect and, after a configured delay, opens the award
 * window with the server result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetClient;

/// <summary>
/// Implements IEscapeClickHandler through OnEscapeClick at the end of the class.
/// </summary>
public class RecycleWin : UIBaseWindow,
    IEscapeClickHandler
{
    #region 常量

    /// <summary>
    /// Quality thresholds compared against UniformRefdata.Quality. curSelectQuality holds one of
    /// them, and OnBtnAutoClick auto-selects only equipment strictly below it.
    /// </summary>
    private const int blueQuality = 3;
    private const int purpleQuality = 4;
    private const int orangeQuality = 5;

    #endregion
    //将魂列表ScrollRect
    private RecycleScrollRect heroShardScrollRect;
    //装备列表ScrollRect
    private EquipRecycleScrollRect equipScrollRect;
    //装备按钮
    private Button btnEquip;
    //将魂按钮
    private Button btnHero;
    //装备按钮选中标记
    private Image imgSelectEquip;
    //将魂按钮选中标记
    private Image imgSelectHero;
    //空列表提示
    private GameObject goEmpty;
    //空列表提示文本
    private Text txtEmpty;
    //一键添加
    private Button btnAuto;
    //品质选择按钮
    private Button btnAutoTrain;
    //品质选择提示
    private Text txtAutoTip;
    //将魂数量按钮组
    private GameObject goShardNum;
    //品质选择
    private GameObject goQualitySelect;
    //分解界面
    private GameObject goResolve;
    //特效播放位置
    private GameObject goEffectPos;
    //关闭品质面板
    private Button btnQualityClose;
    //蓝色品质按钮
    private Button btnBlue;
    //紫色品质按钮
    private Button btnPurple;
    //橙色品质按钮
    private Button btnOrange;
    //将魂数量加
    private Button btnAdd;
    //将魂数量减
    private Button btnReduce;
    //将魂数量滑条
    private Slider sldShardNum;
    //最大值文本
    private Text txtMaxNum;
    //当前值文本
    private Text txtCurNum;

    /// <summary>
    /// curNum is the shard amount to decompose and maxNum is the selected stack's Count.
    /// OnSelectChange resets them to 1 and that count, and the buttons and slider keep curNum
    /// within 1..maxNum.
    /// </summary>
    private int curNum;
    private int maxNum;

    //分解产出大小缩放节点
    private GameObject resolveLayout;
    //分解产出滚动框
    private ScrollRect resolveRect;
    //分解节点
    private GameObject resolveItemPrefab;
    //分解按钮
    private Button btnResolve;
    //分解描述
    private Text txtResolveDesc;

    /// <summary>
    /// itemList holds the backpack stacks shown on the active tab, either equipment (filtered and
    /// sorted) or card shards. curTypeList holds only the selected stacks whose type matches the
    /// active tab, and it alone feeds the preview and the decompose request.
    /// </summary>
    private List<ItemStack> itemList = new List<ItemStack>();
    private List<ItemStack> curTypeList = new List<ItemStack>();


    //true选中装备False选中将魂
    private bool selectEquip = true;

    /// <summary>
    /// Last curNum for which the slider callback rebuilt the preview, so moving the slider within
    /// the same integer does not rebuild it again. Since curNum is never below 1, the start value
    /// -1 makes the first change always trigger a rebuild.
    /// </summary>
    private int lastRefreshCurNum = -1;
    private int curSelectQuality = blueQuality;

    /// <summary>
    /// Pool of preview entries cloned from resolveItemPrefab. RefreshResolveItem reuses, grows and
    /// hides entries but never destroys them.
    /// </summary>
    private List<ResolveItemProxy> resolveItemList = new List<ResolveItemProxy>();

    public static string recycleWinName = "RecycleWin";
    
    #region 模块Mono
    
    /// <summary>
    /// Caches every control by its hierarchy path under this window, so renaming or moving a node
    /// in the prefab means updating the matching path here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        equipScrollRect = UGUITool.GetChildControl<EquipRecycleScrollRect>(gameObject, "Go_Recycle/Go_RecycleList/Go_Layout/Go_ScrollRect_Equip");
        heroShardScrollRect = UGUITool.GetChildControl<RecycleScrollRect>(gameObject, "Go_Recycle/Go_RecycleList/Go_Layout/Go_ScrollRect_Hero");


        btnEquip = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_BtnList/Btn_Equip");
        btnHero = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_BtnList/Btn_HeroShard");

        imgSelectEquip = UGUITool.GetChildControl<Image>(gameObject, "Go_Recycle/Go_RecycleList/Go_BtnList/Btn_Equip/Img_Selected");
        imgSelectHero = UGUITool.GetChildControl<Image>(gameObject, "Go_Recycle/Go_RecycleList/Go_BtnList/Btn_HeroShard/Img_Selected");
        
        goEmpty = UGUITool.GetChildControl<Transform>(gameObject, "Go_Recycle/Go_RecycleList/Go_Layout/Go_Null").gameObject;
        txtEmpty = UGUITool.GetChildControl<Text>(gameObject, "Go_Recycle/Go_RecycleList/Go_Layout/Go_Null/Txt_Text");
        btnAuto = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Btn_Auto");
        btnAutoTrain = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Btn_AutoTrain");
        txtAutoTip = UGUITool.GetChildControl<Text>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Btn_AutoTrain/Text");

        goShardNum = UGUITool.GetChildControl<Transform>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum").gameObject;

        goQualitySelect = UGUITool.GetChildControl<Transform>(gameObject, "Go_RecycleSelect").gameObject;
        goResolve = UGUITool.GetChildControl<Transform>(gameObject, "Go_Resolve").gameObject;
        btnQualityClose = UGUITool.GetChildControl<Button>(gameObject, "Go_RecycleSelect/Btn_RecycleSelect");
        btnBlue = UGUITool.GetChildControl<Button>(gameObject, "Go_RecycleSelect/Go_Select/Btn_Blue");
        btnPurple = UGUITool.GetChildControl<Button>(gameObject, "Go_RecycleSelect/Go_Select/Btn_Purple");
        btnOrange = UGUITool.GetChildControl<Button>(gameObject, "Go_RecycleSelect/Go_Select/Btn_Orange");

        btnAdd = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum/Btn_Add");
        btnReduce = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum/Btn_Minus");
        sldShardNum = UGUITool.GetChildControl<Slider>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum/Pgb_Num");
        txtMaxNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum/Btn_Add/Txt_Num");
        txtCurNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Recycle/Go_RecycleList/Go_Operate/Go_HeroShardNum/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        
        resolveLayout = UGUITool.GetChildControl<Transform>(gameObject, "Go_Resolve/Go_ItemList/Go_ScrollRect/Go_Layout").gameObject;
        resolveRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_Resolve/Go_ItemList/Go_ScrollRect");
        resolveItemPrefab = UGUITool.GetChildControl<Transform>(gameObject, "Go_Resolve/Go_ItemList/Go_ScrollRect/Go_ItemList0").gameObject;
        btnResolve = UGUITool.GetChildControl<Button>(gameObject, "Go_Resolve/Btn_Resolve");
        txtResolveDesc = UGUITool.GetChildControl<Text>(gameObject, "Go_Resolve/Go_Des/Txt_Des");
        goEffectPos = UGUITool.GetChildControl<Transform>(gameObject, "Go_Resolve/Go_ItemList/Img_Bg").gameObject;

        // The decompose panel is switched on once here; later code only toggles the quality panel
        // and the tab-specific parts.
        goResolve.SetActive(true);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// Listeners are attached on each opening and removed with RemoveAllListeners in OnPreClose.
    /// Without that pairing, a window opened again would run each handler once per earlier opening.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEquip.onClick.AddListener(OnBtnEquipClick);
        btnHero.onClick.AddListener(OnBtnHeroClick);
        btnAuto.onClick.AddListener(OnBtnAutoClick);
        btnAutoTrain.onClick.AddListener(OnBtnAutoTrainClick);

        btnQualityClose.onClick.AddListener(OnQualityCloseClick);
        btnBlue.onClick.AddListener(OnBlueClick);
        btnPurple.onClick.AddListener(OnPurpleClick);
        btnOrange.onClick.AddListener(OnOrangeClick);

        btnAdd.onClick.AddListener(OnAddClick);
        btnReduce.onClick.AddListener(OnReduceClick);

        btnResolve.onClick.AddListener(OnResolveClick);

        sldShardNum.onValueChanged.AddListener(OnShardChanged);

        WinMsg.RegisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange);

        // InitWindow runs last, so the first refresh happens with the handlers and the message
        // subscription already in place.
        InitWindow();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnEquip.onClick.RemoveAllListeners();
        btnHero.onClick.RemoveAllListeners();
        btnAuto.onClick.RemoveAllListeners();
        btnAutoTrain.onClick.RemoveAllListeners();

        btnQualityClose.onClick.RemoveAllListeners();
        btnBlue.onClick.RemoveAllListeners();
        btnPurple.onClick.RemoveAllListeners();
        btnOrange.onClick.RemoveAllListeners();

        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();

        btnResolve.onClick.RemoveAllListeners();

        sldShardNum.onValueChanged.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange);
        // Stops the decompose effect on goEffectPos so one started just before closing does not
        // keep playing.
        Singleton<SFXPlay>.Instance.Stop(goEffectPos, "E_Resolve_1");
    }

    /// <summary>
    /// 装备按钮点击回调
    /// </summary>
    private void OnBtnEquipClick()
    {
        // Clicking the tab that is already active does nothing and so skips a full list rebuild.
        if (selectEquip)
        {
            return;
        }
        selectEquip = true;
        RefreshWindow();
    }

    /// <summary>
    /// 将魂按钮点击回调
    /// </summary>
    private void OnBtnHeroClick()
    {
        if (!selectEquip)
        {
            return;
        }
        selectEquip = false;
        RefreshWindow();
    }

    /// <summary>
    /// 一键添加按钮回调
    /// </summary>
    private void OnBtnAutoClick()
    {
        // Auto-add works only on the equipment tab. RefreshWindow also hides this button on the
        // shard tab.
        if (!selectEquip)
        {
            return;
        }

        int _value = 0;
        //已选中的整个删掉，然后重新加一遍
        int _count = RecycleBiz.selectList.Count;
        // Walking from the end keeps the indexes still to be read in place if RemoveSelect removes
        // entries from this same list. Example with curSelectQuality 4: a selected quality-4 or
        // quality-5 equip is deselected, and a selected quality-3 one stays.
        for (int i = _count - 1; i >= 0; i--)
        {
            ItemStack stack = RecycleBiz.selectList[i];
            if (stack == null || stack.Item.UniformRefdata.ItemType != ItemType.Equip)
            {
                continue;
            }
            if (stack.Item.UniformRefdata.Quality >= curSelectQuality)
            {
                RecycleBiz.RemoveSelect(stack);
            }
        }

        //加满
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];
            if (item == null || item.Item.UniformRefdata.ItemType != ItemType.Equip)
            {
                continue;
            }
            // Items at or above the chosen quality are skipped. After both loops the selection
            // holds every listed equip below the threshold and none at or above it, and selected
            // items of other types are left as they were.
            if (item.Item.UniformRefdata.Quality >= curSelectQuality)
            {
                continue;
            }

            // _value counts eligible items, including ones that were already selected, so the tip
            // below appears only when no listed equip is below the threshold.
            _value++;
            if (!RecycleBiz.HasSelect(item))
            {
                RecycleBiz.AddSelect(item);
            }
        }
        if (_value == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("AutoAddTips"), 200, 1);
        }
    }

    /// <summary>
    /// 品质选择按钮回调
    /// </summary>
    private void OnBtnAutoTrainClick()
    {
        goQualitySelect.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭品质按钮回调
    /// </summary>
    private void OnQualityCloseClick()
    {
        goQualitySelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 蓝色品质按钮回调
    /// </summary>
    private void OnBlueClick()
    {
        // Choosing a quality only updates the threshold and its label. The current selection
        // changes only when auto-add is pressed again.
        SelectQuality(blueQuality);
        goQualitySelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 紫色品质按钮回调
    /// </summary>
    private void OnPurpleClick()
    {
        SelectQuality(purpleQuality);
        goQualitySelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 橙色品质按钮回调
    /// </summary>
    private void OnOrangeClick()
    {
        SelectQuality(orangeQuality);
        goQualitySelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 将魂数量加按钮回调
    /// </summary>
    private void OnAddClick()
    {
        // RefreshCurSelectNum writes the slider value, and Unity raises onValueChanged when that
        // value really changes, so OnShardChanged then rebuilds the preview. At the maximum the
        // value does not change and no rebuild happens.
        curNum++;
        curNum = Mathf.Min(curNum, maxNum);
        RefreshCurSelectNum();
    }

    /// <summary>
    /// 将魂数量减按钮回调
    /// </summary>
    private void OnReduceClick()
    {
        curNum--;
        // Clamps at 1 rather than 0, so a shard decompose always asks for at least one unit.
        curNum = Mathf.Max(1, curNum);
        RefreshCurSelectNum();
    }

    /// <summary>
    /// 分解按钮回调
    /// </summary>
    private void OnResolveClick()
    {
        // An empty curTypeList means nothing of the active tab's type is selected, so a tip is
        // shown and no request is sent.
        if (curTypeList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ResolveTips"), 200, 1);
            return;
        }
        IRecycleModel recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        // The equipment branch sends every selected equip instance in one batch. The shard branch
        // sends only curTypeList[0], with curNum as the amount, both narrowed to ushort, so a
        // shard request covers a single stack.
        if (selectEquip)
        {
            //分解装备
            List<uint> equipList = new List<uint>();
            for (int i = 0; i < curTypeList.Count; i++)
            {
                // Only HeroEquip entries are included, and each InstanceId is narrowed to uint for
                // the request.
                if (curTypeList[i] is HeroEquip)
                {
                    equipList.Add((uint)((HeroEquip)curTypeList[i]).InstanceId);
                }
            }
            recycleModel.SendEquipDecompose(equipList, ResolveSuccessEquipHandler);
        }
        else
        {
            //分解将印
            recycleModel.SendHeroDecompose((ushort)curTypeList[0].Item.UniformRefdata.ItemID, (ushort)curNum, ResolveSuccessHeroHandler);
        }
    }

    /// <summary>
    /// 分解成功
    /// </summary>
    private void ResolveSuccessEquipHandler(GainItemBatch itemList)
    {
        // RefreshWindow re-reads the backpack and the selection before the effect starts and
        // before the delayed award window opens.
        RefreshWindow();
        //播放特效
        Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPos, "E_Resolve_1", 1.0f, true, winInfo.windowType);
        // StartCoroutine with a string finds the coroutine by its method name, so renaming
        // WaitShowEquipItem breaks this call without any compile error.
        StartCoroutine("WaitShowEquipItem", itemList);         
    }

    private void ResolveSuccessHeroHandler(List<OtherItem2> itemList)
    {
        RefreshWindow();
        //播放特效
        Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPos, "E_Resolve_1", 1.0f, true, winInfo.windowType);
        // Found by name in the same way; this string must match WaitShowHeroItem.
        StartCoroutine("WaitShowHeroItem", itemList);
    }
    /// <summary>
    /// 等待特效结束后显示分解所得
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitShowHeroItem(List<OtherItem2> itemList)
    {
        // The delay comes from general config under ResolveEffectLast, with 0.8 seconds passed as
        // the default. It lets the effect play before the award window covers it.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("ResolveEffectLast", 0.8f));

        // Shard rewards go in the third constructor slot. WaitShowEquipItem fills the second and
        // third slots with the equipment and item sets from GainItemBatch.
        AwardReceiveBiz biz = new AwardReceiveBiz(null, null, itemList, null);
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);    
    }
    /// <summary>
    /// 等待特效结束后显示分解所得
    /// </summary>
    /// <param name="_result"></param>
    /// <returns></returns>
    IEnumerator WaitShowEquipItem(GainItemBatch _result)
    {
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("ResolveEffectLast", 0.8f));

        AwardReceiveBiz biz = new AwardReceiveBiz(null, _result._equip_set, _result._item_set, null);
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);
    }

    /// <summary>
    /// 滑条变动回调
    /// </summary>
    /// <param name="_value"></param>
    private void OnShardChanged(float _value)
    {
        //+0.01是为了解决精度丢失问题,算是补救策略
        curNum = (int)(sldShardNum.value * maxNum + 0.01);
        // Example: with maxNum 3 and the slider at 2/3, the product can come out as 1.9999998,
        // which truncates to 1 without the offset and to 2 with it. A result below 1 is snapped
        // back by RefreshCurSelectNum, which sets the slider to 1/maxNum and re-enters this
        // callback with curNum 1.
        if (curNum < 1)
        {
            curNum = Mathf.Max(curNum, 1);
            RefreshCurSelectNum();
            return;
        }
        // The text updates on every slider move, but only a change in the integer amount rebuilds
        // the preview.
        curNum = Mathf.Max(curNum, 1);
        txtCurNum.text = curNum.ToString();

        if (lastRefreshCurNum != curNum)
        {
            RefreshResolveItem();
            lastRefreshCurNum = curNum;
        }
    }

    #endregion

    #region 业务函数

    /// <summary>
    /// 选择品质
    /// </summary>
    /// <param name="newQuality"></param>
    private void SelectQuality(int newQuality)
    {
        // Any value other than the three constants is still stored, but it leaves the label
        // unchanged and logs an error.
        curSelectQuality = newQuality;
        switch (curSelectQuality)
        {
            case blueQuality:
                txtAutoTip.text = GameMessage.GetLang("QualitySelect_1");
                break;
            case purpleQuality:
                txtAutoTip.text = GameMessage.GetLang("QualitySelect_2");
                break;
            case orangeQuality:
                txtAutoTip.text = GameMessage.GetLang("QualitySelect_3");
                break;
            default:
                CatDebugger.LogError("未处理的枚举" + curSelectQuality);
                break;
        }
    }

    /// <summary>
    /// 选中变化回调
    /// </summary>
    private void OnSelectChange(params object[] _objs)
    {
        // Rebuilds curTypeList from the shared selection, keeping only stacks of the active tab's
        // type. Selections made on the other tab stay in RecycleBiz.selectList but are ignored
        // here.
        ItemType wantType = selectEquip ? ItemType.Equip : ItemType.CardShard;

        curTypeList.Clear();
        for (int i = 0; i < RecycleBiz.selectList.Count; i++)
        {
            ItemStack _stack = RecycleBiz.selectList[i];
            if (_stack == null)
            {
                continue;
            }
            if (_stack.Item.UniformRefdata.ItemType == wantType)
            {
                curTypeList.Add(_stack);
            }
        }

        //刷新将魂数量
        if (!selectEquip)
        {
            goShardNum.SetActive(!selectEquip && RecycleBiz.HasTypeSelect(ItemType.CardShard));
            // When called with no arguments (as RefreshWindow does) or with nothing selected,
            // curNum and maxNum keep their previous values and only the preview is rebuilt.
            // Otherwise _objs[0] must be an ItemStack; its Count becomes the new maximum and the
            // amount restarts at 1.
            if (curTypeList.Count == 0 || _objs.Length == 0)
            {
                RefreshResolveItem();
                return;
            }
            ItemStack stack = (ItemStack)_objs[0];
            curNum = 1;
            maxNum = stack.Count.Value;
            txtMaxNum.text = maxNum.ToString();
            RefreshCurSelectNum();
        }
        // On the equipment tab control comes straight here, so there is no amount handling.
        RefreshResolveItem();
    }

    /// <summary>
    /// 强制刷新滑条和当前值
    /// </summary>
    private void RefreshCurSelectNum()
    {
        // Writing sldShardNum.value can raise onValueChanged, so this also drives OnShardChanged.
        // Example: with curNum 2 and maxNum 4 the slider is set to 0.5.
        txtCurNum.text = curNum.ToString();
        sldShardNum.value = curNum / (float)maxNum;
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitWindow()
    {
        // Every opening starts on the equipment tab with the blue threshold, whatever state the
        // window had when it was last closed.
        selectEquip = true;
        curSelectQuality = blueQuality;
        SelectQuality(blueQuality);
        RefreshWindow();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshWindow()
    {
        // The auto-add and quality buttons appear only on the equipment tab. The shard amount row
        // appears only on the shard tab, and only while a card shard is selected.
        imgSelectHero.gameObject.SetActive(!selectEquip);
        imgSelectEquip.gameObject.SetActive(selectEquip);
        btnAuto.gameObject.SetActive(selectEquip);
        btnAutoTrain.gameObject.SetActive(selectEquip);

        txtResolveDesc.text = GameMessage.GetLang(selectEquip ? "EquipResolveTips" : "ShardResolveTips");


        goShardNum.SetActive(!selectEquip && RecycleBiz.HasTypeSelect(ItemType.CardShard));

        // RefeshList reloads the backpack list, and OnSelectChange rebuilds curTypeList, which the
        // preview is drawn from. OnSelectChange already ends with RefreshResolveItem, so the call
        // after it draws the same preview again.
        RefeshList();
        OnSelectChange();
        RefreshResolveItem();
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    private void RefeshList()
    {
        if (selectEquip)
        {
            // Equipment comes from the equipment backpack dictionary and is filtered by
            // FiltrateHeroEquip and sorted with EquipSort. Shards come from GetCardShardList with
            // no sort applied here.
            itemList = Singleton<BackpackManager>.Instance.ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict);
            FiltrateHeroEquip(itemList);
            itemList.Sort(EquipSort);

            goEmpty.SetActive(itemList.Count == 0);
            equipScrollRect.gameObject.SetActive(true);
            heroShardScrollRect.gameObject.SetActive(false);
            equipScrollRect.RefreshContent(itemList);
        }
        else
        {
            itemList = Singleton<ItemManager>.Instance.GetCardShardList();
            goEmpty.SetActive(itemList.Count == 0);

            equipScrollRect.gameObject.SetActive(false);
            heroShardScrollRect.gameObject.SetActive(true);
            heroShardScrollRect.RefreshItem(itemList);
        }
        txtEmpty.text = GameMessage.GetLang(selectEquip ? "EuipEmptyTips" : "ShardEmptyTips");
    }

    /// <summary>
    /// 过滤掉未突破且未强化的灵佩
    /// </summary>
    /// <param name="_itemStackList"></param>
    private void FiltrateHeroEquip(List<ItemStack> _itemStackList)
    {
        // Walks backwards because RemoveAt shifts the later entries down. Every entry is cast to
        // HeroEquip, so the list is expected to hold only HeroEquip stacks. Slot 4 or 5 items are
        // dropped when PyxBreakLv is at most 0 and EnchantLvl at most 1: break 0 with enchant 1 is
        // removed, and break 0 with enchant 2 stays.
        for (int j = _itemStackList.Count - 1; j >= 0; j--)
        {
            HeroEquip hero_item = _itemStackList[j] as HeroEquip;
            if ((hero_item.refEquipData.Slot == 4) || (hero_item.refEquipData.Slot == 5))
            {
                if ((hero_item.PyxBreakLv.Value <= 0) && (hero_item.EnchantLvl.Value <= 1))
                {
                    _itemStackList.RemoveAt(j);
                }
            }
        }
    }

    /// <summary>
    /// 装备排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int EquipSort(ItemStack a, ItemStack b)
    {
        // Folds each equip into one long priority and puts the higher priority first, returning -1
        // when a is larger. Items in slots other than 4 and 5 get base 900000000000 and slot 4/5
        // items get 100000000000, so all other slots come before slots 4 and 5. Lower quality adds
        // more through (10 - Quality) * 10000000000, so within a group lower quality comes first.
        // After that, higher enchant, refine, star and break levels come first, in that order.
        HeroEquip hero_a = a as HeroEquip;
        HeroEquip hero_b = b as HeroEquip;

        //新增排序优先级 灵佩>普通装备
        bool isPyx_a = (hero_a.refEquipData.Slot == 4) || (hero_a.refEquipData.Slot == 5);
        bool isPyx_b = (hero_b.refEquipData.Slot == 4) || (hero_b.refEquipData.Slot == 5);

        long _prority_a = 0;
        long _prority_b = 0;

        _prority_a += isPyx_a ? 100000000000 : 900000000000;
        _prority_b += isPyx_b ? 100000000000 : 900000000000;

        //品质优先级
        _prority_a += (10 - (a.Item.UniformRefdata.Quality)) * 10000000000;
        _prority_b += (10 - (b.Item.UniformRefdata.Quality)) * 10000000000;

        //强化
        _prority_a += hero_a.EnchantLvl.Value * 10000000;
        _prority_b += hero_b.EnchantLvl.Value * 10000000;

        //精炼
        _prority_a += hero_a.RefineLv.Value * 10000;
        _prority_b += hero_b.RefineLv.Value * 10000;

        //升星
        _prority_a += hero_a.StarLv.Value * 1000;
        _prority_b += hero_b.StarLv.Value * 1000;


        //灵佩突破等级优先级
        _prority_a += hero_a.PyxBreakLv.Value;
        _prority_b += hero_b.PyxBreakLv.Value;

        if (_prority_a > _prority_b)
        {
            return -1;
        }
        else if (_prority_b > _prority_a)
        {
            return 1;
        }
        else
        {
            // Equal priority falls back to ascending ItemID, and returns 0 only when the ItemIDs
            // match. List.Sort is not stable, so such ties can end up in any order.
            if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
            {
                return -1;
            }
            else if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 刷新分解列表
    /// </summary>
    private void RefreshResolveItem()
    {
        // Sums all yields into an itemId-to-count map across curTypeList. Base yields pair
        // resolveItem with resolveNum up to the shorter list and multiply by curCount, and
        // products of 0 are skipped. Example: resolveItem [A, B] with resolveNum [3, 0] and a
        // count of 2 gives A: 6 and adds nothing for B.
        Dictionary<int, int> resultList = new Dictionary<int, int>();
        for (int i = 0, count = curTypeList.Count; i < count; i++)
        {
            ItemStack itemStack = curTypeList[i];
            if (itemStack == null)
            {
                continue;
            }
            // Card shards use the chosen amount curNum instead of the stack's full Count, so the
            // preview matches the amount sent in the shard request. Every other type uses its
            // whole Count.
            int curCount = itemStack.Item.UniformRefdata.ItemType == ItemType.CardShard ? curNum : curTypeList[i].Count.Value;


            //初始展示信息
            for (int j = 0, jCount = Mathf.Min(itemStack.Item.UniformRefdata.resolveItem.Count, itemStack.Item.UniformRefdata.resolveNum.Count); j < jCount; j++)
            {
                int itemId = itemStack.Item.UniformRefdata.resolveItem[j];
                int itemNum = itemStack.Item.UniformRefdata.resolveNum[j] * curCount;
                if (itemNum == 0)
                {
                    continue;
                }
                if (resultList.ContainsKey(itemId))
                {
                    resultList[itemId] += itemNum;
                }
                else
                {
                    resultList.Add(itemId, itemNum);
                }
            }

            //灵佩和装备存在额外计算
            if (itemStack is HeroEquip)
            {
                // Slot 4 and 5 equips add GetPyxResolveItem yields, and every other HeroEquip adds
                // GetEquipResolveItem yields, both on top of the base yields above. These extra
                // yields are added once per stack and are not multiplied by the count.
                if ((((HeroEquip)itemStack).refEquipData.Slot == 4) || (((HeroEquip)itemStack).refEquipData.Slot == 5))
                {
                    GetPyxResolveItem(resultList, (HeroEquip)itemStack);
                }
                else
                {
                    GetEquipResolveItem(resultList, (HeroEquip)itemStack);
                }
            }
        }

        // Dictionary Keys and Values enumerate in matching order, so keys[k] and values[k] belong
        // to the same entry.
        List<int> keys = new List<int>(resultList.Keys);
        List<int> values = new List<int>(resultList.Values);
        // Pooled entries are reused first, resolveItemPrefab is cloned for any extra results, and
        // leftover pool entries are hidden. Example: a pool of 5 with 3 results shows entries 0 to
        // 2 and hides 3 and 4; a pool of 2 with 4 results clones two more.
        int refreshCount = Mathf.Min(resultList.Count, resolveItemList.Count);
        for (int k = 0; k < refreshCount; k++)
        {
            ResolveItemProxy item = resolveItemList[k];
            item.gameObject.SetActive(true);
            item.SetData(keys[k], values[k]);
        }

        for (int p = refreshCount; p < resultList.Count; p++)
        {
            GameObject go = Instantiate(resolveItemPrefab);
            go.SetActive(true);
            UGUITool.SetParentEx(resolveLayout.transform, go.transform);
            ResolveItemProxy item = go.GetComponent<ResolveItemProxy>();
            resolveItemList.Add(item);
            item.SetData(keys[p], values[p]);
        }

        for (int i = resultList.Count; i < resolveItemList.Count; i++)
        {
            ResolveItemProxy _item = resolveItemList[i];
            _item.gameObject.SetActive(false);
        }
        // Sets both scroll axes to normalized position 1 after each rebuild, which is the top when
        // scrolling vertically.
        resolveRect.normalizedPosition = Vector2.one;
    }

    /// <summary>
    /// 额外计算装备分解信息
    /// </summary>
    /// <param name="resultList"></param>
    /// <param name="itemStack"></param>
    private void GetEquipResolveItem(Dictionary<int, int> resultList, HeroEquip itemStack)
    {
        // The enchant return comes from RefEquUp, looked up by quality and enchant level, and its
        // returnGold is added under item id 2. Refine and star tables are looked up only when
        // their level is above 0.
        RefEquUp upgrade = RefEquUp.GetEquUpInfo(itemStack.Item.UniformRefdata.Quality, itemStack.EnchantLvl.Value,true);
        RefEqurefine refine = itemStack.RefineLv.Value <= 0 ? null : RefEqurefine.GetRefData(itemStack.Item.UniformRefdata.Quality, itemStack.refEquipData.Slot, itemStack.RefineLv.Value);
        RefEquipUpgrade star = itemStack.StarLv.Value <= 0 ? null : RefEquipUpgrade.GetRefData(itemStack.StarLv.Value, itemStack.StarPhase.Value);

        if ((upgrade != null) && (upgrade.returnGold != 0))
        {
            if (resultList.ContainsKey(2))
            {
                resultList[2] += upgrade.returnGold;
            }
            else
            {
                resultList.Add(2, upgrade.returnGold);
            }
        }
        if (refine != null)
        {
            // Stone ids and counts are paired up to the shorter list, and zero counts are skipped,
            // so no empty entry reaches the preview.
            for (int i = 0, count = Mathf.Min(refine.returnStone.Count, refine.returnStoneNum.Count); i < count; i++)
            {
                int id = refine.returnStone[i];
                int stoneCount = refine.returnStoneNum[i];
                if (stoneCount == 0)
                {
                    continue;
                }
                if (resultList.ContainsKey(id))
                {
                    resultList[id] += stoneCount;
                }
                else
                {
                    resultList.Add(id, stoneCount);
                }
            }
        }
        if (star != null)
        {
            for (int i = 0, count = Mathf.Min(star.returnStone.Count, star.returnStoneNum.Count); i < count; i++)
            {
                int id = star.returnStone[i];
                int stoneCount = star.returnStoneNum[i];
                if (stoneCount == 0)
                {
                    continue;
                }
                if (resultList.ContainsKey(id))
                {
                    resultList[id] += stoneCount;
                }
                else
                {
                    resultList.Add(id, stoneCount);
                }
            }
        }
    }

    /// <summary>
    /// 额外计算灵佩分解信息
    /// </summary>
    /// <param name="resultList"></param>
    /// <param name="itemStack"></param>
    private void GetPyxResolveItem(Dictionary<int, int> resultList, HeroEquip itemStack)
    {
        // The enchant and break tables are looked up only when their level is above 0, so an
        // unenhanced or unbroken item adds nothing from them.
        RefPyxUp pyxUp = itemStack.EnchantLvl.Value <= 0 ? null : RefPyxUp.GetRefData(itemStack.Item.UniformRefdata.Quality, itemStack.EnchantLvl.Value);
        RefPyxBreak pyxBreak = itemStack.PyxBreakLv.Value <= 0 ? null : RefPyxBreak.GetRefData(itemStack.Item.UniformRefdata.Quality, itemStack.PyxBreakLv.Value);

        if (pyxUp != null)
        {
            for (int i = 0, count = Mathf.Min(pyxUp.returnStoneId.Count, pyxUp.returnStoneNum.Count); i < count; i++)
            {
                int id = pyxUp.returnStoneId[i];
                int stoneCount = pyxUp.returnStoneNum[i];
                if (stoneCount == 0)
                {
                    continue;
                }
                if (resultList.ContainsKey(id))
                {
                    resultList[id] += stoneCount;
                }
                else
                {
                    resultList.Add(id, stoneCount);
                }
            }
        }
        // The item itself is always counted once under its own ItemID, whatever its levels.
        if (resultList.ContainsKey(itemStack.Item.UniformRefdata.ItemID))
        {
            resultList[itemStack.Item.UniformRefdata.ItemID] += 1;
        }
        else
        {
            resultList.Add(itemStack.Item.UniformRefdata.ItemID, 1);
        }
        // A broken item adds returnSamePyx more copies on top of that one. Example: returnSamePyx
        // 3 gives 4 of the same ItemID, plus the stone returns below and the base yields.
        if (pyxBreak != null)
        {
            if (resultList.ContainsKey(itemStack.Item.UniformRefdata.ItemID))
            {
                resultList[itemStack.Item.UniformRefdata.ItemID] += pyxBreak.returnSamePyx;
            }
            else
            {
                resultList.Add(itemStack.Item.UniformRefdata.ItemID, pyxBreak.returnSamePyx);
            }

            for (int i = 0, count = Mathf.Min(pyxBreak.returnStone.Count, pyxBreak.returnStoneNum.Count); i < count; i++)
            {
                int id = pyxBreak.returnStone[i];
                int stoneCount = pyxBreak.returnStoneNum[i];
                if (stoneCount == 0)
                {
                    continue;
                }
                if (resultList.ContainsKey(id))
                {
                    resultList[id] += stoneCount;
                }
                else
                {
                    resultList.Add(id, stoneCount);
                }
            }
        }
    }
    #endregion

    #region 按键控制
    /// <summary>
    /// While the window is open, Escape first closes the quality panel if it is visible, and it
    /// returns true either way. In any other window state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            if (goQualitySelect.gameObject.activeInHierarchy)
            {
                goQualitySelect.gameObject.SetActive(false);
            }
            return true;
        }
        return false;
    }
    #endregion
    
}
