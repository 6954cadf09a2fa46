/*
 * Shows one rune's details and, in Operation and Preview modes, walks the player through crafting
 * it. Callers set the static RuneId and OperationType before opening, and OnPreOpen reads them to
 * fill the left info panel. OnPreOpen also builds a tree of crafting materials from
 * RefRune.CostMaterialList and puts its root into the static CurrentSelectRune. The subscription
 * on CurrentSelectRune redraws the right panel: a breadcrumb row from the root down to the
 * selected node, then either material slots with a gold cost or a list of ways to acquire the
 * item. The two buttons, item stack events and hero rune slot changes move the selection up or
 * down the tree, slide the panels apart or back, inlay the rune or close the window.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 符文操作窗口
/// </summary>
public class RuneOperationWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 符文ID
    /// </summary>
    public static int RuneId;

    /// <summary>
    /// 窗口操作类型
    /// </summary>
    public static RuneOperationType OperationType;

    /// <summary>
    /// 操作英雄
    /// </summary>
    private HeroModule.BoHero __Hero;

    /// <summary>
    /// Left info panel. OnInfoBtnClicked slides it to local x = -400, and OnPreClose or the root
    /// case of OnBtnComposeClick returns it to 0.
    /// </summary>
    private GameObject __root_info;

    /// <summary>
    /// Right panel. It is hidden at every open, and its compose and acquiring subtrees are toggled
    /// against each other depending on the selected tree node.
    /// </summary>
    private GameObject __root_right_ui;

    /// <summary>
    /// 合成子节点
    /// </summary>
    private GameObject __root_compose;
    /// <summary>
    /// 获取途径子节点
    /// </summary>
    private GameObject __root_acquiring;
    /// <summary>
    /// 符文信息 符文名称
    /// </summary>
    private Text __info_rune_name;
    /// <summary>
    /// 符文信息 符文背景
    /// </summary>
    private Image __info_rune_Bg;
    /// <summary>
    /// 符文信息 符文图标
    /// </summary>
    private Image __info_rune_icon;
    /// <summary>
    /// 符文信息 符文边框
    /// </summary>
    private Image __info_rune_quality;
    /// <summary>
    /// 符文信息 操作按钮
    /// </summary>
    private Button __info_btn_ok;
    /// <summary>
    /// 符文信息 操作按钮文本
    /// </summary>
    private Text __info_btn_txt;
    /// <summary>
    /// 符文属性加成容器
    /// </summary>
    private RectTransform __info_attribute_container;
    /// <summary>
    /// 符文属性加成区域
    /// </summary>
    private List<Text> __attributes = new List<Text>();
    /// <summary>
    /// 符文等级提示
    /// </summary>
    private Text __info_tip;
    /// <summary>
    /// 符文拥有的数量
    /// </summary>
    private Text __info_rune_count;

    /// <summary>
    /// 合成 符文名称
    /// </summary>
    private Text __comp_rune_name;
    /// <summary>
    /// 合成 符文图标
    /// </summary>
    private Image __comp_rune_icon;
    /// <summary>
    /// 合成 符文 边框
    /// </summary>
    private Image __comp_rune_quality;
    /// <summary>
    /// 合成 符文 合并 金钱
    /// </summary>
    private Text __comp_cost;
    /// <summary>
    /// 合成 按钮
    /// </summary>
    private Button __comp_btn_ok;
    /// <summary>
    /// 合成 按钮文本
    /// </summary>
    private Text __comp_btn_txt;
    /// <summary>
    /// 中间父节点
    /// </summary>
    private RectTransform __comp_mid_group_root;
    /// <summary>
    /// 顶部父节点
    /// </summary>
    private RectTransform __comp_top_group_root;
    /// <summary>
    /// 记录中间节点产生的符文
    /// </summary>
    private List<UIRune> __mid_uirunes = new List<UIRune>();
    /// <summary>
    /// 记录顶部节点产生的符文
    /// </summary>
    private List<UIRune> __top_uirunes = new List<UIRune>();
    /// <summary>
    /// 线
    /// </summary>
    private GameObject[] __mis_lines = new GameObject[4];

    /// <summary>
    /// 记录获取途径预制体
    /// </summary>
    private List<AcquiringItem> __item_list = new List<AcquiringItem>();

    /// <summary>
    /// 当前合成的符文
    /// </summary>
    public static ReactiveProperty<RelationQueueItem> CurrentSelectRune = new ReactiveProperty<RelationQueueItem>();
	/// <summary>
	/// When it is non-null and both reopen flags are set, OnAfterOpen copies it back into
	/// CurrentSelectRune after the right panel has been revealed again.
	/// </summary>
	public static RelationQueueItem LastTimeSelectRune = null;
    /// <summary>
    /// 关系集合
    /// </summary>
    private List<RelationQueueItem> __relation_list = new List<RelationQueueItem>();
    
    /// <summary>
    /// OnAfterOpen replays the info button click only when this and isOpenByRollBack are both true,
    /// and it resets both to false.
    /// </summary>
    public static bool isCloseByAcquiringItem = false;

    /// <summary>
    /// Paired with isCloseByAcquiringItem; a set flag alone does nothing in OnAfterOpen.
    /// </summary>
    public static bool isOpenByRollBack = false;
    /// <summary>
    /// Looks up every widget once by hierarchy path. If a path does not match the prefab, Find
    /// returns null and the .gameObject access throws NullReferenceException.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        __root_info = transform.Find("Img_RuneInfo").gameObject;
        __root_right_ui = transform.Find("Img_Right_Bg").gameObject;

        __root_compose = transform.Find("Img_Right_Bg/Img_Compose").gameObject;
        __root_acquiring = transform.Find("Img_Right_Bg/Go_ListView/Go_Grid").gameObject;

        __info_rune_name = UGUITool.GetChildControl<Text>(__root_info, "Txt_RuneName");
        __info_rune_Bg = UGUITool.GetChildControl<Image>(__root_info, "Img_Rune_Bg/Img_Rune_Bg");
        __info_rune_icon = UGUITool.GetChildControl<Image>(__root_info, "Img_Rune_Bg/Img_Rune");
        __info_rune_quality = UGUITool.GetChildControl<Image>(__root_info, "Img_Rune_Bg/Img_Quailty");
        __info_btn_ok = UGUITool.GetChildControl<Button>(__root_info, "Btn_Confirm");
        __info_attribute_container = UGUITool.GetChildControl<RectTransform>(__root_info, "Img_Attribute_Group");
        __info_btn_txt = UGUITool.GetChildControl<Text>(__root_info, "Btn_Confirm/Text");
        __info_tip = UGUITool.GetChildControl<Text>(__root_info, "Txt_Tip/Txt_Lvl");
        __info_rune_count = UGUITool.GetChildControl<Text>(__root_info, "Txt_Num");

        __comp_top_group_root = UGUITool.GetChildControl<RectTransform>(__root_right_ui, "Go_TopGroup");
        __comp_mid_group_root = UGUITool.GetChildControl<RectTransform>(__root_compose, "Img_Mid_BackGround");
        __comp_rune_name = UGUITool.GetChildControl<Text>(__root_right_ui, "Img_Mid_bg/Go_RuneName/Txt_Name");
        __comp_rune_icon = UGUITool.GetChildControl<Image>(__root_compose, "Img_Cur_Bg/Img_Rune");
        __comp_rune_quality = UGUITool.GetChildControl<Image>(__root_compose, "Img_Cur_Bg/Img_Quality");
        __comp_cost = UGUITool.GetChildControl<Text>(__root_compose, "Txt_Cost_Label/Txt_CostValue");
        __comp_btn_ok = UGUITool.GetChildControl<Button>(__root_right_ui, "Btn_Compose");
        __comp_btn_txt = UGUITool.GetChildControl<Text>(__root_right_ui, "Btn_Compose/Text");

        // Finds the connector objects Go_1 to Go_4. OnCurrentComposeRuneChanged shows entry n-1
        // for a recipe with n materials, so the layout covers one to four materials.
        for (int i = 0; i < __mis_lines.Length; i++)
        {
            __mis_lines[i] = __root_compose.transform.Find("Go_" + (i + 1)).gameObject;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The window can be reopened, so the previous hero object is disposed before a fresh one
        // is fetched for the current hero.
        if (__Hero != null)
        {
            __Hero.DisposeAll();
        }

        __Hero = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero());

        // OnPreClose removes this handler again. Keeping the two in pairs stops OnAddRune from
        // being registered more than once over repeated opens.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnAddRune;

        __root_right_ui.gameObject.SetActive(false);
        // OnPreClose clears these listeners with RemoveAllListeners, so adding them here on every
        // open does not stack click handlers.
        __info_btn_ok.onClick.AddListener(OnInfoBtnClicked);
        __comp_btn_ok.onClick.AddListener(OnBtnComposeClick);

        // The same RuneId indexes both tables: RefRune supplies the stats and recipe, and
        // RefUniformItem supplies the name, icon and quality.
        RefRune _rune = RefRune.GetRefData(RuneId);
        RefUniformItem _unirune = RefUniformItem.GetRefdata(RuneId);
        RefIcon.SetSprite(__info_rune_Bg, string.Format("equipQualityBG_{0}", _unirune.Quality));
        RefIcon.SetSprite(__info_rune_icon, _unirune.Icon);
        RefIcon.SetSprite(__info_rune_quality, "equipQualityFrame_" + _unirune.Quality);

        // Destroys the attribute lines from the previous open before new ones are built, because
        // the container is reused between opens.
        for (int i = __attributes.Count - 1; i >= 0 ; i--)
        {
            UnityEngine.Object.Destroy(__attributes[i].gameObject);
        }
        __attributes.Clear();
        // AttributeType and AttributeValue are read as parallel lists by index, so the value list
        // must be at least as long as the type list.
        for (int i = 0; i < _rune.AttributeType.Count; i++)
        {
            // Each line is the localized attribute name, then " + ", then the value; a type whose
            // name is X with value 30 shows "X + 30".
            string _info = RefLanguage.GetLanguage(_rune.AttributeType[i].ToString()).Content + " + " + _rune.AttributeValue[i].ToString();
            Text _a_value = UGUITool.CreateText(__info_attribute_container, _info, 38, Constant.CatColorWhite);
            _a_value.alignment = TextAnchor.MiddleLeft;
            __attributes.Add(_a_value);
        }
        __info_tip.text = _rune.NeedLevel.ToString();
        // The required level is drawn red only when it is above the hero's level. For example,
        // NeedLevel 20 with hero level 15 is red, and NeedLevel 15 with level 15 is white.
        __info_tip.color = _rune.NeedLevel <= __Hero.level.Value ? Constant.CatColorWhite : Constant.CatColorRed;
        __info_rune_name.text = RefLanguage.GetLanguage(_unirune.Name).Content;
        int _count = HeroModule.BizRune.GetRuneCountById(RuneId);
        // A positive count uses the _01 format string in near-white, and a count of zero or less
        // uses the _02 format in red.
        if (_count > 0)
        {
            __info_rune_count.text = string.Format(GameMessage.GetLang("$Win_RuneOperation_01"), _count);
            __info_rune_count.color = new Color(1, 0.99f, 1);
        }
        else
        {
            __info_rune_count.text = string.Format(GameMessage.GetLang("$Win_RuneOperation_02"), _count);
            __info_rune_count.color = Constant.CatColorRed;
        }

        if (OperationType == RuneOperationType.Look)
        {
            __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_03");
        }
        else if (OperationType == RuneOperationType.Operation)
        {
            // The root's parent is a sentinel node with id -1. RefreshTopUI, OnBtnComposeClick and
            // OnAddRune stop climbing there, so the root must keep this sentinel and never a null
            // parent.
            RelationQueueItem _temp = new RelationQueueItem();
            _temp.parent = new RelationQueueItem();
            _temp.parent.id = -1;
            _temp.id = _rune.ItemID;
            BuildRelationQueue(_temp);
            // Assigning the root drives OnCurrentComposeRuneChanged through the subscription added
            // in AddSubscribe. UniRx ReactiveProperty also replays its current value to a
            // subscriber added later.
            CurrentSelectRune.Value = _temp;
            // The player has none of this rune, so the label only tells apart a rune that has a
            // recipe from one without materials.
            if(_count <= 0)
            {
                if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0)
                {
                    __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_04");
                }
                else
                {
                    __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_05");
                }
            }
            else
            {
                // A slot value of 0 at RuneSlot.SelectedRuneIndex is treated as an empty slot.
                // Only then can an owned rune that passes IsRuneCanInlay get the inlay label.
                if(HeroModule.BizHero.GetDataHeroRunsSlotInList(__Hero.id, RuneSlot.SelectedRuneIndex)==0)
                {
                    if(HeroModule.BizRune.IsRuneCanInlay(RuneId))
                    {
                        __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_06");
                    }
                    else
                    {
                        __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_03");
                    }
                }
                else
                {
                    // The slot is already filled, so an owned rune falls back to the same
                    // recipe-based labels used when none is owned.
                    if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0)
                    {
                        __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_04");
                    }
                    else
                    {
                        __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_05");
                    }
                }
            }
        }
        else if (OperationType == RuneOperationType.Preview)
        {
            // Preview builds the same material tree as Operation, so the right panel can be
            // browsed even though no inlay is offered.
            RelationQueueItem _temp = new RelationQueueItem();
            _temp.parent = new RelationQueueItem();
            _temp.parent.id = -1;
            _temp.id = _rune.ItemID;
            BuildRelationQueue(_temp);
            CurrentSelectRune.Value = _temp;
            // Preview offers only two labels: one when the rune is owned and the no-recipe label
            // otherwise.
            if (HeroModule.BizRune.GetRuneCountById(RuneId)>0)
            {
                __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_03"); 
            }
            else
            {
                __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_04"); 

            }

        }

       

    }
	/// <summary>
	/// Handles a reopen after an acquiring item closed the window. Replaying the info click first
	/// opens the right panel, and restoring LastTimeSelectRune afterwards makes the redraw show the
	/// node the player had reached, not the root.
	/// </summary>
	protected override void OnAfterOpen()
	{
		base.OnAfterOpen ();
		
		if(isOpenByRollBack && isCloseByAcquiringItem)
		{
			isCloseByAcquiringItem = false;
			isOpenByRollBack = false;
			OnInfoBtnClicked();
			if(LastTimeSelectRune!=null)
			{
				CurrentSelectRune.Value = LastTimeSelectRune;
			}
		}
	}
    /// <summary>
    /// Closes only when the window is fully opened, and returns true only in that case, so an
    /// escape press during opening or closing is reported as not handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            UIWindowController.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 合成按钮事件响应
    /// </summary>
    private void OnBtnComposeClick()
    {
        // An active acquiring grid means the selected node is a leaf such as a shard. The button
        // then acts as "back" and moves one level up the tree.
        if (__root_acquiring.activeSelf)
        {
            if(CurrentSelectRune.Value.parent.id!=-1)
            {
                CurrentSelectRune.Value = CurrentSelectRune.Value.parent;
            }
            else
            {
                // At the root, with a parent id of -1, the panels are tweened back to 0 and the
                // right panel is hidden, reversing what OnInfoBtnClicked did.
                iTween.MoveTo(__root_info, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.5f, "islocal", true));
                iTween.MoveTo(__root_right_ui, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.5f, "islocal", true));
                __root_right_ui.gameObject.SetActive(false);
            }
           
        }
        else
        {
            // Otherwise the selected node is a craftable rune, and its recipe is checked before
            // any compose request is sent.
            RefRune _rune = RefRune.GetRefData(CurrentSelectRune.Value.id);
            if (!HeroModule.BizRune.IsRuneCanCompose(_rune.ItemID))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("$Win_RuneOperation_07"), 200, 1.0f);
                return;
            }

            // The gold check comes after the compose check. With CostGold 500 and 300 gold, the
            // _08 tip shows and no request is sent.
            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < _rune.CostGold)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("$Win_RuneOperation_08"), 200, 1.0f);
                return;
            }
            else
            {
                // The result comes back through OnComposeSuccess.
                HeroModule.BizRune.RuneCompose(_rune.ItemID, OnComposeSuccess);
            }
        }
    }
	
	
    private void OnComposeSuccess(bool success)
    {
        if (success)
        {
        }
    }

    /// <summary>
    /// 信息按钮点击事件响应
    /// </summary>
    private void OnInfoBtnClicked()
    {
        // The outcome depends on the mode and, in Operation mode, on ownership, whether the rune
        // can be inlaid and whether the selected slot is empty.
        if (OperationType == RuneOperationType.Look)
        {
            UIWindowController.Instance.CloseWindow(typeof(RuneOperationWin).Name);
        }
        else if(OperationType == RuneOperationType.Operation)
        {
            bool _check_compose = false;
            int _count = HeroModule.BizRune.GetRuneCountById(RuneId);

            if (_count > 0)
            {
                // Inlays only when the rune is owned, can be inlaid and the slot holds 0. If the
                // inlay replaces a value in __Hero.runes, OnHeroRuneSlotChanged closes the window.
                if (HeroModule.BizRune.IsRuneCanInlay(RuneId) && HeroModule.BizHero.GetDataHeroRunsSlotInList(__Hero.id, RuneSlot.SelectedRuneIndex) == 0 )
                {
                    HeroModule.BizHero.HeroRuneInlay(RuneSlot.SelectedRuneIndex);
                }
                else if(!HeroModule.BizRune.IsRuneCanInlay(RuneId))
                {
                    UIWindowController.Instance.CloseWindow(typeof(RuneOperationWin).Name);
                }
                else
                {
                    _check_compose = true;
                }
            }
            else
            {
                _check_compose = true;
            }

            if (_check_compose)
            {
                if (!__root_right_ui.gameObject.activeSelf)
                {
                    __root_right_ui.gameObject.SetActive(true);
                }
                RefRune _rune = RefRune.GetRefData(RuneId);
                // For a rune without materials, only the compose subtree is hidden. The acquiring
                // grid's visibility is left to OnCurrentComposeRuneChanged, which has already run
                // for the root.
                if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0)
                {
                    __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_09");
                    __root_compose.SetActive(false); 
                }
                else
                {
                    __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_10");
                    __root_compose.SetActive(true);
                    __root_acquiring.SetActive(false); 
                }
                __root_right_ui.gameObject.SetActive(true);
                // The panels slide apart symmetrically over 0.5 seconds: the info panel to local x
                // = -400 and the right panel to +400.
                iTween.MoveTo(__root_info, iTween.Hash("position", new Vector3(-400, 0, 0), "time", 0.5f, "islocal", true));
                iTween.MoveTo(__root_right_ui, iTween.Hash("position", new Vector3(400, 0, 0), "time", 0.5f, "islocal", true));
            }
        }
        else if(OperationType == RuneOperationType.Preview)
        {
            // Preview closes at once for an owned rune; otherwise it opens the right panel the
            // same way Operation does.
            if (HeroModule.BizRune.GetRuneCountById(RuneId) > 0)
            {
                UIWindowController.Instance.CloseWindow(typeof(RuneOperationWin).Name);
            }
            else
            {
                if (!__root_right_ui.gameObject.activeSelf)
                {
                    __root_right_ui.gameObject.SetActive(true);
                }
                RefRune _rune = RefRune.GetRefData(RuneId);
                if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0)
                {
                    __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_09");
                    __root_compose.SetActive(false);
                }
                else
                {
                    __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_10");
                    __root_compose.SetActive(true);
                    __root_acquiring.SetActive(false);
                }
                __root_right_ui.gameObject.SetActive(true);
                iTween.MoveTo(__root_info, iTween.Hash("position", new Vector3(-400, 0, 0), "time", 0.5f, "islocal", true));
                iTween.MoveTo(__root_right_ui, iTween.Hash("position", new Vector3(400, 0, 0), "time", 0.5f, "islocal", true));

            }
        }

    }

    /// <summary>
    /// Rebuilds the acquiring list for one item. It destroys the old entries, creates one
    /// AcquiringItem per produce id, skips challenge sources whose stage has Id_Server 0, sorts the
    /// entries and then reorders siblings so the grid layout follows the sorted order.
    /// </summary>
    private void OpenRuneAcquiringUI(int _item_id)
    {
        RefUniformItem _item = RefUniformItem.GetRefdata(_item_id);
        for (int i = 0; i < __item_list.Count; i++)
        {
            UnityEngine.Object.Destroy(__item_list[i].gameObject);
        }
        __item_list.Clear();
        for (int i = 0; i < _item.ProduceIdList.Count; i++)
        {
            RefItemIndex _index = RefItemIndex.GetRefData(_item.ProduceIdList[i]);
            if (_index.type == RefItemIndex.RefIndextype.Challenge)
            {
                RefChallenge _ref_stage = RefChallenge.GetRefdata(_index.id);
                StageData _data_stage = StageData.GetRefData(_ref_stage.stageID);
                // Challenge sources whose stage has a server id of 0 are left out entirely.
                if (_data_stage.Id_Server == 0)
                    continue;
            }

            GameObject _item_root = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("AcquiringItem"));
            UGUITool.SetParentEx(__root_acquiring.transform, _item_root.transform);
            AcquiringItem _item_acquire = UGUITool.AddMissingComponent<AcquiringItem>(_item_root);
            _item_acquire.Initialize(_item.ProduceIdList[i]);
            __item_list.Add(_item_acquire);
        }

        AcquiringWaySort(ref __item_list);

        // Sorting the list alone does not move the objects; setting the sibling index is what
        // reorders them inside the layout group.
        for (int i = 0; i < __item_list.Count; i++)
        {
            __item_list[i].transform.SetSiblingIndex(i);
        }

    }


    /// <summary>
    /// Sort keys in priority order: unlocked before locked, then challenge sources before other
    /// types, then challenges by ascending id and others by ascending order. An unlocked source
    /// with order 2 comes before a locked challenge with id 5, because unlock state is compared
    /// first.
    /// </summary>
    private void AcquiringWaySort(ref List<AcquiringItem> _produceList)
    {
        if(_produceList != null)
        {
            _produceList.Sort((a1,a2)=>
            {
                RefItemIndex data01 = a1.acquiring_item;
                RefItemIndex data02 = a2.acquiring_item;

                var unLock01 = AcquiringItem.CheckUnLock(a1.acquiring_item.id);
                var unLock02 = AcquiringItem.CheckUnLock(a2.acquiring_item.id);
                if (unLock01 && !unLock02) return -1;
                else if (!unLock01 && unLock02) return 1;

                if (data01.type == RefItemIndex.RefIndextype.Challenge && data02.type!=RefItemIndex.RefIndextype.Challenge) return -1;
                else if(data01.type != RefItemIndex.RefIndextype.Challenge && data02.type == RefItemIndex.RefIndextype.Challenge) return 1;

                if (data01.type == RefItemIndex.RefIndextype.Challenge && data02.type == RefItemIndex.RefIndextype.Challenge)
                {
                    if (data01.id < data02.id) return -1;
                    else if (data01.id > data02.id) return 1;
                    else
                        return 0;
                }
                else
                {
                    if (data01.order < data02.order)    return -1;
                    else if (data01.order > data02.order)  return 1;
                    else    return 0;
                }
            });
        }
    }

    /// <summary>
    /// Both subscriptions go into the base class's subscribe collection. The second one reads
    /// __Hero.runes, so __Hero must already be set, which OnPreOpen does.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        subscribe.Add(CurrentSelectRune.Subscribe(x => OnCurrentComposeRuneChanged(x)));
        subscribe.Add(__Hero.runes.ObserveReplace().Subscribe(x => OnHeroRuneSlotChanged(x)));
    }

    /// <summary>
    /// Ignores replacements that write the same value, and closes the window on any real change to
    /// a hero rune slot.
    /// </summary>
    private void OnHeroRuneSlotChanged(CollectionReplaceEvent<int> evt)
    {
        if (evt.NewValue == evt.OldValue)
        {
            return;
        }
        UIWindowController.Instance.CloseWindow(typeof(RuneOperationWin).Name);
    }

    /// <summary>
    /// A null node or id 0 is ignored. Otherwise the breadcrumb row is rebuilt, then shards and
    /// recipe-less runes show the acquiring grid, while runes with materials show material slots
    /// and their gold cost.
    /// </summary>
    private void OnCurrentComposeRuneChanged(RelationQueueItem _rune)
    {
        if (_rune == null || _rune.id == 0)
            return;
        RefreshTopUI(_rune);
        RefUniformItem _unirune = RefUniformItem.GetRefdata(_rune.id);
        if (_unirune.ItemType == ItemType.RuneShard)
        {
            // Before the acquiring list opens, the target shard id is stored in
            // StageRushResultWin's static field.
            StageRushResultWin.targetruneShardId = _rune.id; 
            __root_compose.SetActive(false);
            __root_acquiring.SetActive(true);
            OpenRuneAcquiringUI(_rune.id);
            __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_09");
        }
        else
        {
            __root_compose.SetActive(true);
            __root_acquiring.SetActive(false);
            __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_10");
            RefRune _rune_ref = RefRune.GetRefData(_rune.id);
            __comp_rune_name.text = RefLanguage.GetLanguage(_unirune.Name).Content;
            RefIcon.SetSprite(__comp_rune_icon, _unirune.Icon);
            RefIcon.SetSprite(__comp_rune_quality, "equipQualityFrame_" + _unirune.Quality);
            // All connectors are hidden first so only the one for the current material count stays
            // visible; a recipe with 3 materials shows Go_3.
            for (int i = 0; i < __mis_lines.Length; i++)
            {
                __mis_lines[i].SetActive(false);
            }
            if (_rune_ref.CostMaterialList.Count > 0)
            {
			    StageRushResultWin.targetRuneId=_unirune.ItemID;
                __mis_lines[_rune_ref.CostMaterialList.Count - 1].SetActive(true);
                // The slots are spaced 2 × 80 apart around x = 0 at y = -100, since 400 / 5 is
                // exactly 80. For 3 materials, x is -160, 0 and 160; for 2 materials, x is -80 and
                // 80.
                int _width = 400;
                float _start = _width / 5;
                // 清空所有的
                for (int i = 0; i < __mid_uirunes.Count; i++)
                {
                    __mid_uirunes[i].DoDestory();
                    Destroy(__mid_uirunes[i].gameObject);
                }
                __mid_uirunes.Clear();

                for (int i = 0; i < _rune_ref.CostMaterialList.Count; i++)
                {
                    GameObject _rune_obj = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UIRune"));
                    UGUITool.SetParentEx(__root_compose.transform, _rune_obj.transform);
                    RectTransform _rt = _rune_obj.GetComponent<RectTransform>();
                    _rt.localPosition = new Vector3(-(_rune_ref.CostMaterialList.Count - 1) * _start + i * 2 * _start, -100, 0);
                    UIRune _rune_script = _rune_obj.GetComponent<UIRune>();
                    // children[i] lines up with CostMaterialList[i] because BuildRelationQueue
                    // appends children in recipe order. CostCountList is read in parallel by the
                    // same index.
                    _rune_script.SetComposeMidRune(_rune.children[i], _rune_ref.CostCountList[i]);
                    _rune_obj.SetActive(true);
                    __mid_uirunes.Add(_rune_script);
                }

                __comp_cost.text = _rune_ref.CostGold.ToString();
                // The cost is drawn red when current gold is below CostGold, the same test
                // OnBtnComposeClick applies before sending a request.
                __comp_cost.color = Singleton<CurrencyMgr>.Instance.GoldCount.Value < _rune_ref.CostGold ? Constant.CatColorRed : Constant.CatColorWhite;

            }
            else
            {
                // A rune with an empty material list has no recipe to show, so, like a shard, it
                // lists its acquiring sources.
                StageRushResultWin.targetruneShardId = _rune.id;
                __root_compose.SetActive(false);
                __root_acquiring.SetActive(true);
                __comp_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_10");
                OpenRuneAcquiringUI(_rune.id);
            }
        }

    }

    /// <summary>
    /// Collects the selected node and its ancestors up to the sentinel, reverses them so the root
    /// comes first, and rebuilds the breadcrumb row. Only the last entry, the selected node, is
    /// flagged as current. Selecting shard C under B under root A gives A, B, C, with C flagged.
    /// </summary>
    private void RefreshTopUI(RelationQueueItem _rune)
    {
        List<RelationQueueItem> _data = new List<RelationQueueItem>();
        RelationQueueItem _temp = _rune;
        _data.Add(_temp);
        // The climb stops at a null parent or at the id -1 sentinel.
        while (_temp.parent != null && _temp.parent.id != -1)
        {
            _temp = _temp.parent;
            _data.Add(_temp);
        }

        _data.Reverse();

        for (int i = 0; i < __top_uirunes.Count; i++)
        {
            __top_uirunes[i].DoDestory();
            Destroy(__top_uirunes[i].gameObject);
        }
        __top_uirunes.Clear();

        for (int i = 0; i < _data.Count; i++)
        {
            GameObject _rune_obj = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UIRune"));
            UGUITool.SetParentEx(__comp_top_group_root, _rune_obj.transform);
            UIRune _rune_script = _rune_obj.GetComponent<UIRune>();
            _rune_script.SetComposeTopRune(_data[i], i == _data.Count - 1);
            _rune_obj.SetActive(true);
            __top_uirunes.Add(_rune_script);
        }
    }

    /// <summary>
    /// 构造关系结构树
    /// </summary>
    /// <param name="_parent_queue"></param>
    private void BuildRelationQueue(RelationQueueItem _parent_queue)
    {
        RefUniformItem _item = RefUniformItem.GetRefdata(_parent_queue.id);
        if (_item.ItemType == ItemType.Rune)
        {
            RefRune _rune = RefRune.GetRefData(_parent_queue.id);
            for (int i = 0; i < _rune.CostMaterialList.Count; i++)
            {
                RelationQueueItem _child = new RelationQueueItem();
                _child.id = _rune.CostMaterialList[i];
                _child.parent = _parent_queue;
                _parent_queue.children.Add(_child);
                BuildRelationQueue(_child);
            }
        }
    }

    /// <summary>
    /// Releases what this open created: button listeners, breadcrumb and material slot objects, the
    /// item event handler and the hero object. It also resets both panels to local 0 so the next
    /// open starts centered. The attribute texts and acquiring entries are kept here and are
    /// cleared on their next rebuild.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        __info_btn_ok.onClick.RemoveAllListeners();
        __comp_btn_ok.onClick.RemoveAllListeners();
        for (int i = 0; i < __top_uirunes.Count; i++)
        {
            __top_uirunes[i].DoDestory();
            Destroy(__top_uirunes[i].gameObject);
        }
        __top_uirunes.Clear();

        for (int i = 0; i < __mid_uirunes.Count; i++)
        {
            __mid_uirunes[i].DoDestory();
            Destroy(__mid_uirunes[i].gameObject);
        }
        __mid_uirunes.Clear();

        __root_info.transform.localPosition = Vector3.zero;
        __root_right_ui.transform.localPosition = Vector3.zero;

        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnAddRune;
        if (__Hero != null)
        {
            __Hero.DisposeAll();
        }
    }

    /// <summary>
    /// 添加符文
    /// </summary>
    /// <param name="_rune"></param>
    private void OnAddRune(ItemStack _rune)
    {
        if (_rune.Item.UniformRefdata.ItemType != ItemType.Rune &&
                _rune.Item.UniformRefdata.ItemType != ItemType.RuneShard)
            return;
        RefRankInfo _rank_info = RefRankInfo.GetRefData(__Hero.id, __Hero.rankLevel.Value);
        // Compares against the rune id that RefRankInfo gives for the hero's id, rank level and
        // selected slot, not against RuneId.
        if (_rune.Item.UniformRefdata.ItemID == _rank_info.GetRuneID(RuneSlot.SelectedRuneIndex))
        {
            __info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_06");
            __info_rune_count.text = string.Format(GameMessage.GetLang("$Win_RuneOperation_01"), _rune.Count);
            __info_rune_count.color = new Color(1, 0.99f, 1);
        }
        if (CurrentSelectRune.Value == null)
            return;
        // 遍历当前节点的子子节点
        int _id = _rune.Item.UniformRefdata.ItemID;
        RelationQueueItem _selectedChild = null;
        // Only direct children of the selected node are searched; deeper descendants are not
        // matched.
        for (int i = 0; i < CurrentSelectRune.Value.children.Count; i++)
        {
            if(CurrentSelectRune.Value.children[i].id == _rune.Item.UniformRefdata.ItemID)
            {
                _selectedChild = CurrentSelectRune.Value.children[i];
                break;
            }
        }
        // _selectedChild.parent is the selected node itself, so its recipe is looked up to find
        // the required count for this material.
        if(_selectedChild!=null && _selectedChild.parent!=null && _selectedChild.parent.id !=-1)
        {
            RefRune _rune_ref_parent = RefRune.GetRefData(_selectedChild.parent.id);
            for (int i = 0; i < _rune_ref_parent.CostMaterialList.Count; i++)
            {
                if(_rune_ref_parent.CostMaterialList[i] == _id)
                {
                    // 符文够合成 切换
                    if(_rune.Count.Value >= _rune_ref_parent.CostCountList[i])
                    {
                        if (CurrentSelectRune.Value.parent != null && CurrentSelectRune.Value.parent.id != -1)
                        {
                            CurrentSelectRune.Value = CurrentSelectRune.Value.parent;
                        }
                    }
                    break;
                }
            }
        }
        

    }

    private void OnDeleteRune(ItemStack _rune)
    {
        if (_rune.Item.UniformRefdata.ItemType != ItemType.Rune &&
                _rune.Item.UniformRefdata.ItemType != ItemType.RuneShard)
            return;
    }
}
