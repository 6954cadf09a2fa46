/*
 * Drives a two-tab crafting window: the combine tab merges five equipment pieces of one quality
 * for gold, and the melting tab fuses stacks of materials placed into nine slots. InitLabel
 * switches which panels are visible, and the shared RecycleScrollRect shows either the backpack
 * equipment list (itemList) or the material list (MaterialList). Selections flow through
 * CombineBiz: the list raises Biz.SelectSetEquip or CancelSetEquip, and this window fills or
 * clears slots and narrows the list to matching items. The event hookups in OnAfterOpen
 * dereference Biz, so they rely on AddSubscribe having assigned it first. A successful server
 * callback then runs a coroutine that blocks UI raycasts while effects play, and then opens
 * AwardReceiveWin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// 做一个通用的处理工具；兑换、打造界面通用；中间物品抽离出来，属于公共部分；
///    物品分类显示，数据驱动工具。 parent tab 页签
/// </summary>

public class CombineWin : UIBaseWindow
{
    #region 界面组件对象

    //打造界面部分
    private Button Btn_Equip;
    private Image Img_EquipSelected;
    private Button Btn_Material;
    private Image Img_Btn_MaterialSelected;
    private GameObject Go_MeltingType;                      /// 熔炼类型
    private Button Btn_Melting10x;
    private Image Img_Melting10xAdd;
    private Button Btn_MeltingAll;
    private Image Img_MeltingAll;

    private GameObject Go_MaterialMelting;
    private Button Btn_Melting;
    private GameObject Go_Melting;

    //合成界面部分
    private Button Btn_Rank;
    private Button Btn_AddAll;
    private GameObject goEmpty;
    private ImageEffect imgBtn;
    private GameObject Go_Combine;
    private Button Btn_Compound;
    private Text Txt_Price;
    private GameObject goItemList;
    private Animator Aim;
    private Animator shakeAim;
    /// <summary>
    /// Five combine slots; the cap of five in SelectSetEquip, BtnAddAllOnClick and
    /// BtnCompoundOnClick matches this length.
    /// </summary>
    private Go_CombineItem[] CombineItemArray = new Go_CombineItem[5];
    private Go_CombineItem Go_CombineResult;
    /// <summary>
    /// Equipment shown on the combine tab. RefeshQuality filters it in place and
    /// FlashbackRefeshList re-sorts it in place, so only RefeshList restores the full backpack
    /// list.
    /// </summary>
    private List<ItemStack> itemList = new List<ItemStack>();
    /// <summary>
    /// Scratch list used only by AuToAdd to collect a run of same-quality items.
    /// </summary>
    private List<ItemStack> sameQualityRun = new List<ItemStack>();
    /// <summary>
    /// Set in CompoundEquipCallBack and shown in the result slot near the end of PlayEffect.
    /// </summary>
    private ItemStack resultItem;
    private RecycleScrollRect recycleScrollRect;
    private Text txtRate;
    private Text txtBouns;
    private Text txtPrivilege;
    private CombineBiz Biz;
    /// <summary>
    /// True while the list is in the reversed order from FlashbackRefeshList. RefeshList resets it,
    /// so BtnRankOnClick alternates between the two orders.
    /// </summary>
    private bool IsFlashback = false;
    int cost = 0;

    //打造材料部分
    private Go_MaterialItem[] MaterialItemArray = new Go_MaterialItem[9];
    private List<ItemStack> MaterialList = new List<ItemStack>();
    #endregion

    #region  界面基础部分

    /// <summary>
    /// Looks up every widget by hierarchy path, so these paths must match the prefab. For the
    /// transform.Find calls, a missing child gives null, and the following .gameObject or
    /// GetComponent call then throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_Equip = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Go_BtnList/Btn_Equip");
        Img_EquipSelected = UGUITool.GetChildControl<Image>(gameObject, "Go_AddEquip/Go_EquipList/Go_BtnList/Btn_Equip/Img_Selected");
        Btn_Material = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Go_BtnList/Btn_Material");
        Img_Btn_MaterialSelected = UGUITool.GetChildControl<Image>(gameObject, "Go_AddEquip/Go_EquipList/Go_BtnList/Btn_Material/Img_Selected");

        Go_MeltingType = transform.Find("Go_AddEquip/Go_EquipList/Go_MeltingType").gameObject;
        Btn_Melting10x = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Go_MeltingType/Btn_Melting10x");
        Img_Melting10xAdd = UGUITool.GetChildControl<Image>(gameObject, "Go_AddEquip/Go_EquipList/Go_MeltingType/Btn_Melting10x/Go_Add/Img_Add");
        Btn_MeltingAll = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Go_MeltingType/Btn_MeltingAll");
        Img_MeltingAll = UGUITool.GetChildControl<Image>(gameObject, "Go_AddEquip/Go_EquipList/Go_MeltingType/Btn_MeltingAll/Go_Add/Img_Add");

        Go_MaterialMelting = transform.Find("Go_MaterialMelting").gameObject;
        Btn_Melting = UGUITool.GetChildControl<Button>(gameObject, "Go_MaterialMelting/Btn_Melting");
        Go_Melting = transform.Find("Go_MaterialMelting/Go_Melting").gameObject;


        Go_Combine = transform.Find("Go_Combine").gameObject;

        Btn_Rank = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Btn_Rank");
        Btn_AddAll = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Btn_AddAll");
        recycleScrollRect = UGUITool.GetChildControl<RecycleScrollRect>(gameObject, "Go_AddEquip/Go_EquipList/Go_Layout/Go_ScrollRect");
        goEmpty = UGUITool.GetChildControl<Transform>(gameObject, "Go_AddEquip/Go_EquipList/Go_Layout/Go_Null").gameObject;
        imgBtn = UGUITool.GetChildControl<ImageEffect> (gameObject,"Go_AddEquip/Go_EquipList/Btn_Rank/Img_Btn");
        goItemList = UGUITool.GetChildControl<Transform> (gameObject, "Go_Combine/Go_ItemList").gameObject;
        Aim = goItemList.GetComponent<Animator>();
        Btn_Compound = UGUITool.GetChildControl<Button>(gameObject, "Go_Combine/Btn_Compound");

        // Slot child names are built from a prefix plus the loop index, so the hierarchy needs one
        // child for each index from 0 to 4.
        for(int i = 0 ; i < CombineItemArray.Length; i++){
            CombineItemArray[i] = transform.Find(StringUtil.StringBuild("Go_Combine/Go_ItemList/Go_CombineItem",i)).GetComponent<Go_CombineItem>();
        }
        Txt_Price = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_Cost/Txt_Price");
        Go_CombineResult = UGUITool.GetChildControl<Go_CombineItem>(gameObject, "Go_Combine/Go_ItemList/Go_CombineResult");
        shakeAim = Go_CombineResult.GetComponent <Animator>();
        txtRate = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Rate");
        txtBouns = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Bouns");
        txtPrivilege = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Privilege");
        for (int i = 0; i < MaterialItemArray.Length; i++)
        {
            MaterialItemArray[i] = transform.Find(StringUtil.StringBuild("Go_MaterialMelting/Go_Melting/Go_MetarialList/Go_Item", i)).GetComponent<Go_MaterialItem>();
            // Each material slot stores its own position in the array.
            MaterialItemArray[i].index = i;
        }
    }

    /// <summary>
    /// Button listeners and Biz events are added here and removed in OnPreClose. RemoveAllListeners
    /// there also drops any other listener on these buttons.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_AddAll.onClick.AddListener(BtnAddAllOnClick);
        Btn_Rank.onClick.AddListener(BtnRankOnClick);
        Btn_Equip.onClick.AddListener(BtnEquipOnClick);
        Btn_Material.onClick.AddListener(BtnMaterialOnClick);
        Btn_Compound.onClick.AddListener(BtnCompoundOnClick);
        Btn_Melting.onClick.AddListener(BtnMeltingOnClick);
        Btn_MeltingAll.onClick.AddListener(BtnMeltingAllOnClick);
        Btn_Melting10x.onClick.AddListener(BtnMelting10xOnClick);

        Biz.SelectSetEquip += SelectSetEquip;
        Biz.CancelSetEquip += CancelSetEquip;
        Biz.RefeshAll += RefeshList;
        Biz.RefeshMaterialsAll += RefeshMaterialsAll;
    }

    /// <summary>
    /// Unhooks everything, then empties both slot sets and the result slot. CleanMaterialList is
    /// called with its default false, so each material slot runs Recycle rather than just being
    /// nulled.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_AddAll.onClick.RemoveAllListeners();
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Equip.onClick.RemoveAllListeners();
        Btn_Material.onClick.RemoveAllListeners();
        Btn_Compound.onClick.RemoveAllListeners();
        Btn_Melting.onClick.RemoveAllListeners();
        Btn_MeltingAll.onClick.RemoveAllListeners();
        Btn_Melting10x.onClick.RemoveAllListeners();

        Biz.SelectSetEquip -= SelectSetEquip;
        Biz.CancelSetEquip -= CancelSetEquip;
        Biz.RefeshAll -= RefeshList;
        Biz.RefeshMaterialsAll -= RefeshMaterialsAll;

        EmptyCombineItem();
        CleanMaterialList();

        if (Go_CombineResult.Euqip.Value != null)
            Go_CombineResult.Euqip.Value = null;
    }

    /// <summary>
    /// Uses an as-cast, so a windowBiz of another type leaves Biz null and the later Biz calls
    /// throw. The window always opens on the combine tab.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as CombineBiz;
        recycleScrollRect.SetCombineBiz(Biz);
        InitWindow();

        InitLabel(true);
    }

    /// <summary>
    /// 初始化标签
    /// </summary>
    /// <param name="_isCombine">true 合成 false 熔炼</param>
    private void InitLabel(bool _isCombine)
    {
        Img_EquipSelected.gameObject.SetActive(_isCombine);
        Img_Btn_MaterialSelected.gameObject.SetActive(!_isCombine);
        Go_MaterialMelting.SetActive(!_isCombine);
        Go_Combine.SetActive(_isCombine);
        Btn_Rank.gameObject.SetActive(_isCombine);
        Btn_AddAll.gameObject.SetActive(_isCombine);

        Go_MeltingType.gameObject.SetActive(!_isCombine);
        // Biz.chooseNumType is kept on Biz, so the one/ten/all markers show the last mode even
        // after switching tabs.
        if (!_isCombine)
            ShowChooseType(Biz.chooseNumType);
    }

    /// <summary>
    /// Binds each combine slot to Biz, resets both animators and loads the full equipment list.
    /// </summary>
    private void InitWindow()
    {
        for (int i = 0 ; i < CombineItemArray.Length; i++){
            CombineItemArray[i].InitInfo(Biz);
        }
        Aim.Play("Default");
        shakeAim.enabled = false;
        IsFlashback = false;
        RefeshList(null);
    }

    /// <summary>
    /// 清空所有选择
    /// </summary>
    private void EmptyCombineItem()
    {
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            CombineItemArray[i].Euqip.Value = null;
        }
    }

    /// <summary>
    /// 合成按钮特效
    /// </summary>
    /// <param name="_isrank">If set to <c>true</c> _isrank.</param>
    public void BtnEffect(bool _isrank)
    {
        if (_isrank)
            imgBtn.BeginGray();
        else
            imgBtn.EndGray();
           
    }

    #endregion

    #region Combine

    /// <summary>
    /// Timeline when FrameType is not 1: animation starts, wait 1s, shake on, wait 1s, shake off
    /// and settlement effect, award window, result shown, wait 1.5s, for 3.5s in all. When
    /// FrameType is 1, the shake starts at once and is not turned off here, for 2.5s in all.
    /// </summary>
    IEnumerator PlayEffect()
    {
		Aim.enabled = true;
        Aim.Play("EquipCombine");
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_Rob_1", 1f, true, winInfo.windowType);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_Rob_2", 1f, true, winInfo.windowType);

        if (resultItem.Item.UniformRefdata.FrameType != 1)
            yield return new WaitForSeconds(1.0f);
        shakeAim.enabled = true;

        yield return new WaitForSeconds(1.0f);
        if (resultItem.Item.UniformRefdata.FrameType != 1 )
        {
            shakeAim.enabled = false;
            // Clears whatever rotation the shake animation left on the result slot.
            Go_CombineResult.gameObject.transform.localEulerAngles = Vector3.zero;
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_BattleSettlement_rob", 1f, true, winInfo.windowType);
        }

        // The award window opens only when ItemManager holds at least one compounded equipment
        // piece or item.
        if (Singleton<ItemManager>.Instance.GetCompoundequip().Count+
            Singleton<ItemManager>.Instance.GetCompoundItem().Count >= 1)
        {
            AwardReceiveBiz receiveBiz = new AwardReceiveBiz(null,
                                                             Singleton<ItemManager>.Instance.GetCompoundequip(),
                                                             Singleton<ItemManager>.Instance.GetCompoundItem());
            Singleton<UIWindowController>.Instance.OpenWindow(nameof(AwardReceiveWin), receiveBiz);
        }

        Go_CombineResult.Euqip.Value = resultItem;
        yield return new WaitForSeconds(1.5f);
        Aim.enabled = false;
        Aim.Play("Default");
        // Pairs with ShutUpRaycaster in CompoundEquipCallBack, so input stays blocked for the
        // whole animation.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        Singleton<SFXPlay>.Instance.Stop(Go_CombineResult.gameObject);
    }
    /// <summary>
    /// 播放材料合成特效
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayMaterialEffect()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Melting, "E_UI_Fusion", 1f, true, winInfo.windowType);
        yield return new WaitForSeconds(1.2f); 
        CleanMaterialList(true);
        RefeshMaterialsAll(null);
        //跳出熔炼界面
        List<NetClient.OtherItem2> list = Singleton<ItemManager>.Instance.GetMaterialsItemStack();

        AwardReceiveBiz receiveBiz = new AwardReceiveBiz(null, null, list);
        Singleton<UIWindowController>.Instance.OpenWindow(nameof(AwardReceiveWin), receiveBiz);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
    }

    //通用容器接口
    /// <summary>
    /// 选择打造装备
    /// </summary>
    /// <param name="_item">Item.</param>
    void SelectSetEquip(ItemStack _item)
    {
        if (_item is HeroEquip)
        {
            // Five already selected, so this one is rejected.
            if (Biz.CurEquipList.Count == 5)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_FullItem"), 200.0f,1.0f);
                return;
            }
            if (Go_CombineResult.Euqip.Value != null)
                Go_CombineResult.Euqip.Value = null;
            // The result frame shows one quality above the inputs; for example, quality 2 inputs
            // show a quality 3 frame.
            Go_CombineResult.SetQualityFrame(_item.Item.UniformRefdata.Quality + 1);
            for (int i = 0; i < CombineItemArray.Length; i++)
            {
                // IsInSelect is checked inside the loop, so an item that is already selected runs
                // through every slot without being placed.
                if (CombineItemArray[i].Euqip.Value == null && !Biz.IsInSelect((HeroEquip)_item))
                {
                    CombineItemArray[i].Euqip.Value = (HeroEquip)_item;
                    Biz.SelectAdd((HeroEquip)_item);
                    WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, true);
                    // The first selection locks the list to that quality; RefeshQuality filters
                    // itemList and shows that quality's cost and rate.
                    if (Biz.CurEquipList.Count == 1)
                    {
                        BtnEffect(true);
                        RefeshQuality(_item.Item.UniformRefdata.Quality);
                    }
                    break;
                }
            }
        }
        else
        {
            if (Biz.GetMaterialsCount() == 9)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("MaterialsSynthesisError2"), 200.0f, 1.0f);
                return;
            }
            // An empty backpack stack adds nothing.
            if (_item.Count.Value == 0)
                return;
            

            Go_MaterialItem selectObj = null;
            Go_MaterialItem itemObj = null;
            // One pass finds both the first empty slot and the first slot already holding the same
            // ItemID, so equal materials stack in one slot.
            for (int i = 0; i < MaterialItemArray.Length; i++)
            {
                if (selectObj == null && MaterialItemArray[i].Euqip.Value == null)
                    selectObj = MaterialItemArray[i];
                if (itemObj == null && MaterialItemArray[i].Euqip.Value != null && MaterialItemArray[i].Euqip.Value.Item.UniformRefdata.ItemID == _item.Item.UniformRefdata.ItemID)
                    itemObj = MaterialItemArray[i];
            }

            // chooseCount depends on Biz.chooseNumType: one, ten or all.
            int chooseCount = Biz.GetChooseNum(_item);

            // Example: if chooseCount is 10 and the backpack stack holds 25, a new slot gets 10
            // and the stack drops to 15. Picking again adds 10 to that slot and leaves 5.
            if (itemObj == null)
            {
                if (selectObj != null)
                {
                    selectObj.SetBackupsEuqip(_item, Biz);
                    // The slot gets a new stack of chooseCount, and the backpack stack is reduced by the
                    // same amount, so the total stays the same.
                    selectObj.Euqip.Value = new ItemStack(chooseCount, _item.Item);
                    itemObj = selectObj;
                    _item.Count.Value -= chooseCount;
                }
            }
            else
            {
                _item.Count.Value -= chooseCount;
                itemObj.Euqip.Value.Count.Value += chooseCount;
            }
            Biz.SelectMaterialsAdd(itemObj);
            // The first material narrows the list to items of the same quality and synthesis type.
            if(Biz.GetMaterialsCount() == 1)
                RefeshMaterialQuality(_item);
        }

    }

    /// <summary>
    /// 取消打造装备
    /// </summary>
    /// <param name="_item">Item.</param>
    void CancelSetEquip(ItemStack _item)
    {
        if(_item is HeroEquip)
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            if (CombineItemArray[i].Euqip.Value != null && CombineItemArray[i].Euqip.Value == _item)
            {
                Biz.CancelSelect((HeroEquip)_item);
                CombineItemArray[i].Euqip.Value = null;
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, false);
                    if (Biz.CurEquipList.Count == 0)
                    {
                        BtnEffect(false);
                        RefeshList(null);
                        Go_CombineResult.SetQualityFrame(1);
                    }
                break;
            }
        }
    }

    /// <summary>
    /// 刷新列表信息
    /// </summary>
    /// <param name="_item">Item.</param>
    void RefeshList(ItemStack _item)
    {
        IsFlashback = false;
        if (Biz.CurEquipList.Count == 0)
        {
            BtnEffect(false);
            Go_CombineResult.SetQualityFrame(1);
        }
        Txt_Price.text = cost.ToString();
        Txt_Price.color = (cost <= Singleton<CurrencyMgr>.Instance.GoldCount.Value) ? Constant.CatColorGreen : Constant.CatColorRed;
        txtRate.text = StringUtil.StringBuild(cost, "%");

        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        txtBouns.gameObject.SetActive(vip.equipSmeltRate>0);
        txtPrivilege.gameObject.SetActive(vip.equipSmeltRate > 0);
        if (vip.equipSmeltRate!=0)
        {
            txtPrivilege.text = GameMessage.GetLang( vip.vipName);
            txtBouns.text = StringUtil.StringBuild("+",vip.equipSmeltRate,"%");
            
        }
        itemList = Singleton<BackpackManager>.Instance.EquipFiltration();
        recycleScrollRect.RefreshItem(itemList);
        
        goEmpty.SetActive(itemList.Count == 0);
    }
    /// <summary>
    /// 倒序
    /// </summary>
    void FlashbackRefeshList()
    {
        IsFlashback = true;
        itemList.Sort(FlashbackEquipSort);
        recycleScrollRect.RefreshItem(itemList);
    }
    /// <summary>
    /// Sorts by descending quality, then enchant level, then item ID. For example, quality 4 comes
    /// before quality 3, and at equal quality enchant 5 comes before 2. Both items are cast to
    /// HeroEquip, so every entry must be one.
    /// </summary>
    int FlashbackEquipSort(ItemStack a, ItemStack b)
    {
        if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
        {
            return 1;
        }
        if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
        {
            return -1;
        }

        if (((HeroEquip)a).EnchantLvl.Value < ((HeroEquip)b).EnchantLvl.Value)
        {
            return 1;
        }
        if (((HeroEquip)a).EnchantLvl.Value > ((HeroEquip)b).EnchantLvl.Value)
        {
            return -1;
        }

        if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
        {
            return 1;
        }
        if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// 刷新材料列表品质
    /// </summary>
    void RefeshMaterialQuality(ItemStack _item)
    {
        
        RefMaterialsSynthesis curRef =  RefMaterialsSynthesis.GetRefData(_item.Item.UniformRefdata.ItemID);
        for (int i = MaterialList.Count - 1; i >= 0; i--)
        {
            if (MaterialList[i].Item.UniformRefdata.Quality != _item.Item.UniformRefdata.Quality)
            {
                MaterialList.Remove(MaterialList[i]);
            }
            else
            {
                RefMaterialsSynthesis otherRef = RefMaterialsSynthesis.GetRefData(MaterialList[i].Item.UniformRefdata.ItemID);
                if (curRef != null && otherRef != null)
                {
                    if(otherRef.Type !=curRef.Type)
                        MaterialList.Remove(MaterialList[i]);
                }
            }
        }
        recycleScrollRect.RefreshItem(MaterialList);
    }
    /// <summary>
    /// Refeshs the quality.
    /// </summary>
    void RefeshQuality(int _quality)
    {
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            if (itemList[i].Item.UniformRefdata.Quality != _quality)
            {
                itemList.Remove(itemList[i]);
            }
        }
        RefEquipSmeltSet set = RefEquipSmeltSet.GetRefData(_quality);
        Txt_Price.text = (set.cost).ToString();
        Txt_Price.color = (set.cost <= Singleton<CurrencyMgr>.Instance.GoldCount.Value) ? Constant.CatColorGreen : Constant.CatColorRed;
        txtRate.text = StringUtil.StringBuild(set.equipRate, "%");

        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        txtBouns.gameObject.SetActive(vip.equipSmeltRate > 0);
        txtPrivilege.gameObject.SetActive(vip.equipSmeltRate > 0);
        if (vip.equipSmeltRate != 0)
        {
            txtPrivilege.text = GameMessage.GetLang(vip.vipName);
            txtBouns.text = StringUtil.StringBuild("+", vip.equipSmeltRate, "%");

        }
        recycleScrollRect.RefreshItem(itemList);
    }

    /// <summary>
    /// 自动添加相同品质的物品
    /// </summary>
    void AuToAdd()
    {
        // With nothing selected, the full list is sorted first. Once something is selected,
        // RefeshQuality has already reduced the list to one quality.
        if (Biz.CurEquipList.Count == 0)
        {
            itemList.Sort(Singleton<BackpackManager>.Instance.EquipSort);
        }
        sameQualityRun.Clear();
        // Reads itemList[0], so the list must not be empty; BtnAddAllOnClick checks this first.
        int quality = itemList[0].Item.UniformRefdata.Quality;

        for (int i = 0; i < itemList.Count; i++)
        {
            
            if (itemList[i].Item.UniformRefdata.Quality != quality)
            {
                if (sameQualityRun.Count <= 4)
                {
                    sameQualityRun.Clear();
                    sameQualityRun.Add(itemList[i]);
                }
            }
            else
            {
                sameQualityRun.Add(itemList[i]);
            }
            if (sameQualityRun.Count == 5)
                break;

            quality = itemList[i].Item.UniformRefdata.Quality;
        }
        // Each candidate goes through Biz.SelectSetEquipEvent. The loop skips items already
        // selected and stops once five are selected.
        for (int i = 0; i < sameQualityRun.Count; i++)
        {
            if (Biz.CurEquipList.Count == 5)
                break;
            if (!Biz.IsInSelect((HeroEquip)sameQualityRun[i]))
                Biz.SelectSetEquipEvent((HeroEquip)sameQualityRun[i]);
        }
    }



    /// <summary>
    /// Called right after the melting request is sent, before its callback, so the slots show
    /// Biz.CurMaterials at once. CurMaterials needs at least nine entries.
    /// </summary>
    void ShowEnd()
    {
        for (int i = 0; i < MaterialItemArray.Length; i++)
        {
            MaterialItemArray[i].Euqip.Value = Biz.CurMaterials[i];
        }
    }

    /// <summary>
    /// 清除材料列表数据 _isNull 整个数据务清空
    /// </summary>
    void CleanMaterialList(bool _isNull = false)
    {
        for (int i = 0; i < MaterialItemArray.Length; i++)
        {
            if (_isNull)
            {
                MaterialItemArray[i].Euqip.Value = null;
            }
            else
            {
                MaterialItemArray[i].Recycle();
            }

        }
    }
    /// <summary>
    /// 显示材料显示类型
    /// </summary>
    void ShowChooseType(ChooseNumType _type)
    {
        Img_Melting10xAdd.gameObject.SetActive(_type == ChooseNumType.ChooseTen);
        Img_MeltingAll.gameObject.SetActive(_type == ChooseNumType.ChooseAll);
    }
    #endregion

    #region 响应事件
    /// <summary>
    /// 熔炼全部
    /// </summary>
    void BtnMeltingAllOnClick()
    {
        Biz.chooseNumType = Biz.chooseNumType != ChooseNumType.ChooseAll ? ChooseNumType.ChooseAll : ChooseNumType.ChooseOne;
        ShowChooseType(Biz.chooseNumType);

    }
    /// <summary>
    /// 熔炼10个
    /// </summary>
    void BtnMelting10xOnClick()
    {
        Biz.chooseNumType = Biz.chooseNumType == ChooseNumType.ChooseTen? ChooseNumType.ChooseOne : ChooseNumType.ChooseTen;
        ShowChooseType(Biz.chooseNumType);
    }
    /// <summary>
    /// 装备打造界面
    /// </summary>
    void BtnEquipOnClick()
    {
        if (!Img_EquipSelected.gameObject.activeSelf)
        {
            UGUITool.IgnoreRaycast(Btn_Equip.gameObject, 0.5f);  
            InitLabel(true);
            CleanMaterialList();
            Biz.CleanCurMaterials();
            RefeshList(null);
        }
    }
    /// <summary>
    /// 材料熔解界面
    /// </summary>
    void BtnMaterialOnClick()
    {
        if (!Img_Btn_MaterialSelected.gameObject.activeSelf)
        {
            UGUITool.IgnoreRaycast(Btn_Material.gameObject, 0.5f);
            InitLabel(false);
            Biz.CurEquipList.Clear();
            EmptyCombineItem();
            if (Go_CombineResult.Euqip.Value != null)
                Go_CombineResult.Euqip.Value = null;
            RefeshMaterialsAll(null);
        }
    }
    /// <summary>
    /// 刷新材料列表
    /// </summary>
    /// <param name="_item">未使用</param>
    void RefeshMaterialsAll(ItemStack _item)
    {
        MaterialList = Singleton<BackpackManager>.Instance.CompoundMaterialFiltration();
        recycleScrollRect.RefreshItem(MaterialList);

        goEmpty.SetActive(MaterialList.Count == 0);
    }
    /// <summary>
    /// 选定全部
    /// </summary>
    void BtnAddAllOnClick()
    {
        
        if (Biz.CurEquipList.Count == 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_FullItem"), 200.0f, 1.0f);
            return;
        }
        if ((Biz.CurEquipList.Count != 0 && itemList.Count < 5) || itemList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"), 200.0f, 1.0f);
            return;
        }
        AuToAdd();
    }

    /// <summary>
    /// 倒序
    /// </summary>
    void BtnRankOnClick()
    {
        if (itemList.Count == 0)
            return;
        if (Biz.CurEquipList.Count != 0)
            return;
        if (!IsFlashback)
            FlashbackRefeshList();
        else
            RefeshList(null);
    }

    /// <summary>
    /// 装备打造
    /// </summary>
    void BtnCompoundOnClick()
    {
        if (itemList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"), 200.0f, 1.0f);
            return;
        }
        if (Biz.CurEquipList.Count < 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"), 200.0f, 1.0f);
            return;
        }
        if (!Biz.IsCostEnough())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoGold"), 200.0f, 1.0f);
            return;
        }
        Biz.CompoundEquip(CompoundEquipCallBack);

    }

    /// <summary>
    /// On success, blocks input and takes the result before clearing the slots and reloading. The
    /// coroutine is started by name, so renaming PlayEffect would break this call. Failure leaves
    /// the selection as it was.
    /// </summary>
    void CompoundEquipCallBack(bool _isOk)
    {
        if (_isOk)
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
            resultItem = Singleton<ItemManager>.Instance.GetCompoundItemID();
            EmptyCombineItem();
            RefeshList(null);
            StartCoroutine("PlayEffect");

        }
    }


    /// <summary>
    /// Requires Biz to count at least five material items. The current MaterialList is passed with
    /// the request.
    /// </summary>
    void BtnMeltingOnClick()
    {
        if (Biz.MaterialsItemCount() < 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("MaterialsSynthesisError1"), 200.0f, 1.0f);
            return;
        }
        Biz.CompoundMaterials(MaterialList, CompoundMaterialsCallBack);
        ShowEnd();

    }

    /// <summary>
    /// The effect and award window run only on success.
    /// </summary>
    void CompoundMaterialsCallBack(bool _isOk)
    { 
        if (_isOk)
        {
            StartCoroutine("PlayMaterialEffect");
        }
    }
    #endregion
}
