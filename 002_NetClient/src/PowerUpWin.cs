/*
 * Runs a combat-power guidance window with seven tabs. Each tab reads the RefPowerSub row whose id
 * is the tab index plus one and turns its entries into CombatPowerSecondGuideData. Most tabs send
 * their list to the general scroll view. The equipment tab instead shows a second layout, where a
 * rarity dropdown and a part dropdown filter and sort the equipment list before it reaches its own
 * scroll view. AddSubscribe wires the tab and dropdown-option clicks and then calls ReSetUi, which
 * returns both filters to their first option and selects the first tab. The two dropdown header
 * buttons are wired in OnAfterOpen and unwired in OnPreClose.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpWin : UIBaseWindow,IEscapeClickHandler
{
    private GameObject Go_Layout;
    private GameObject Go_EquipLayout;
    private GameObject Go_BtnList;
    private Button Btn_Part;
    private Button Btn_Rarity;
    private Text Txt_Part;
    private Text Txt_Rarity;
    private Image Img_Add_Part;
    private Image Img_Add_Rarity;
    private GameObject Go_RarityMask;
    private GameObject Go_PartMask;

    private PowerUpBiz biz;

    /// <summary>
    /// These sizes must match the child node names looked up in OnInitGUI: Tog_Toggle0..6,
    /// Btn_Rarity0..6, Btn_Part0..6 and Img_Star0..5.
    /// </summary>
    private Button[] BtnTogArray = new Button[7];
    private Image[] Img_CheckmarkArray = new Image[7];
    private Text[] Txt_LabelArray = new Text[7];
    private Image[] Img_StarArray = new Image[6];
    private Button[] BtnList_Rarity = new Button[7];
    private Button[] BtnList_Part = new Button[7];

    private List<Go_PowerUpListItem> ItemList = new List<Go_PowerUpListItem>();
    private List<CombatPowerSecondGuideData> equipList;

    /// <summary>
    /// -1 means no tab is selected, so the first OnBtnTogClick after ReSetUi always passes the
    /// same-tab guard.
    /// </summary>
    private int curTogIndex = -1;
    /// <summary>
    /// Index into the rarity options: 0 is recommended, 1 is all, and 2 to 6 match that item
    /// quality.
    /// </summary>
    private int curEquipQualityIndex;
    /// <summary>
    /// Index into the part options: 0 keeps all, and 1 to 6 keep equipment slots 0 to 5.
    /// </summary>
    private int curEquipSlotIndex;
    /// <summary>
    /// Two instances of the same scroll component, one under the equipment layout and one under the
    /// general layout.
    /// </summary>
    private PowerUpEquipScrollView powerUpEquipScrollView;
    private PowerUpEquipScrollView powerUpScrollView;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        for (int i = 0; i < BtnTogArray.Length; i++)
        {
            BtnTogArray[i] = UGUITool.GetChildControl<Button>(gameObject, string.Format("Go_PowerUp/Go_ToggleMask/Go_ToggleList/Tog_Toggle{0}", i));
            Img_CheckmarkArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_PowerUp/Go_ToggleMask/Go_ToggleList/Tog_Toggle{0}/Checkmark", i));
            Txt_LabelArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_PowerUp/Go_ToggleMask/Go_ToggleList/Tog_Toggle{0}/Label", i));
            // Tab labels come from RefPowerSub rows 1 to 7, the same ids SetPagingType uses for
            // tabs 0 to 6.
            Txt_LabelArray[i].text = GameMessage.GetLang(RefPowerSub.GetRefData(i + 1).des);
        }
        for (int i = 0; i < Img_StarArray.Length; i++)
        {
            Img_StarArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_Dialog/Go_DialogBox/Go_PowerEvaluate/Go_StarLayout/Img_Star{0}/Img_Star", i));
        }

        Go_Layout = transform.Find("Go_PowerUp/Go_Layout").gameObject;
        Go_EquipLayout = transform.Find("Go_PowerUp/Go_EquipLayout").gameObject;

        Go_BtnList = transform.Find("Go_PowerUp/Go_EquipLayout/Go_BtnList").gameObject;
        Btn_Part = UGUITool.GetChildControl<Button>(Go_BtnList, "Btn_Part");
        Btn_Rarity = UGUITool.GetChildControl<Button>(Go_BtnList, "Btn_Rarity");
        Txt_Part = UGUITool.GetChildControl<Text>(Btn_Part.gameObject, "Text");
        Txt_Rarity = UGUITool.GetChildControl<Text>(Btn_Rarity.gameObject, "Text");
        Img_Add_Part = UGUITool.GetChildControl<Image>(Btn_Part.gameObject, "Img_Add");
        Img_Add_Rarity = UGUITool.GetChildControl<Image>(Btn_Rarity.gameObject, "Img_Add");


        Go_RarityMask = transform.Find("Go_PowerUp/Go_EquipLayout/Go_RarityMask").gameObject;
        Go_PartMask = transform.Find("Go_PowerUp/Go_EquipLayout/Go_PartMask").gameObject;
        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            BtnList_Rarity[i] = UGUITool.GetChildControl<Button>(Go_RarityMask, string.Format("Go_RarityList/Btn_Rarity{0}", i));
        }
        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            BtnList_Part[i] = UGUITool.GetChildControl<Button>(Go_PartMask, string.Format("Go_PartList/Btn_Part{0}", i));
        }

        GameObject goList = Go_Layout.transform.Find("Go_ScrollRect/Go_List").gameObject;
        ItemList.Clear();
        for (int i = 0; i < goList.transform.childCount; i++)
        {
            ItemList.Add(goList.transform.GetChild(i).GetComponent<Go_PowerUpListItem>());
        }

        powerUpEquipScrollView = UGUITool.GetChildControl<PowerUpEquipScrollView>(Go_EquipLayout, "Go_ScrollRect");
        powerUpScrollView = UGUITool.GetChildControl<PowerUpEquipScrollView>(Go_Layout, "Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Each star is worth about one sixth of the team level's power standard. For example,
        // power 12000 against a standard of 10000 gives 7.2, truncated to 7, so all six stars
        // show.
        int starLevel = (int)((float)Singleton<CharacterMgr>.Instance.CombatPower.Value / (float)RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).powerStandard / 0.16667f);
        for (int i = 0; i < Img_StarArray.Length; i++)
        {
            Img_StarArray[i].gameObject.SetActive(i < starLevel);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Part.onClick.AddListener(Btn_Part_OnClick);
        Btn_Rarity.onClick.AddListener(Btn_Rarity_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Part.onClick.RemoveAllListeners();
        Btn_Rarity.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = new PowerUpBiz();

        // Each subscription passes the clicked Button itself, and the handler finds that button's
        // index by searching its array.
        for (int i = 0; i < BtnTogArray.Length; i++)
        {
            //Toggle Event
            subscribe.Add(BtnTogArray[i].OnClickAsObservable2()
                .Subscribe(x => OnBtnTogClick(x)));
        }
        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            //Btn_Rarity Event
            subscribe.Add(BtnList_Rarity[i].OnClickAsObservable2()
                .Subscribe(x => OnButtonRarityClick(x)));
        }
        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            //Btn_Part Event
            subscribe.Add(BtnList_Part[i].OnClickAsObservable2()
                .Subscribe(x => OnButtonPartClick(x)));
        }

        // Runs on every subscribe, so filters and tab are reset each time the subscriptions are
        // added.
        ReSetUi();
    }

    public bool OnEscapeClick()
    {
        // Esc is consumed only while the window is fully open; in any other state it passes on to
        // other handlers.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("PowerUpWin", true);
            return true;
        }
        return false;
    }

    private void ReSetUi()
    {
        curTogIndex = -1;

        curEquipQualityIndex = 0;
        curEquipSlotIndex = 0;

        Go_Layout.SetActive(true);
        Go_EquipLayout.SetActive(false);

        Go_RarityMask.SetActive(false);
        Go_PartMask.SetActive(false);

        Txt_Rarity.text = GameMessage.GetLang("$Win_PowerUp_03");
        Txt_Part.text = GameMessage.GetLang("$Win_PowerUp_04");
        // An arrow angle of 180 marks a closed dropdown and 0 marks an open one; the toggles and
        // option handlers below keep to this convention.
        Img_Add_Part.transform.eulerAngles = new Vector3(0,0,180);
        Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);

        //默认選第一個Toggle
        OnBtnTogClick(BtnTogArray[0]);
    }

    private void OnBtnTogClick(Button _button)
    {
        // If the button is not in the array, id stays 0 and the first tab is treated as clicked.
        // The loop whitens only the labels before the match, and the second loop sets every label
        // anyway.
        int id = 0;
        for (int i = 0; i < BtnTogArray.Length; i++)
        {
            if (BtnTogArray[i].Equals(_button))
            {
                id = i;
                break;
            }
            Txt_LabelArray[i].color = Constant.CatColorWhite;
        }
        // Clicking the tab that is already selected does nothing, so its list is not rebuilt.
        if (curTogIndex == id)
        {
            return;
        }
        curTogIndex = id;

        // Tab index i maps to RefPowerSub id i + 1.
        SetPagingType(curTogIndex + 1);

        for (int i = 0; i < BtnTogArray.Length; i++)
        {
            Img_CheckmarkArray[i].gameObject.SetActive(curTogIndex == i);
            Txt_LabelArray[i].color = curTogIndex == i ? Color.yellow : Constant.CatColorWhite;
        }
    }
    private void Btn_Part_OnClick()
    {
        // activeInHierarchy is checked, so a mask whose parent layout is hidden counts as closed
        // and the next click opens it.
        if (Go_PartMask.activeInHierarchy)
        {
            Go_PartMask.SetActive(false);
            Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_PartMask.SetActive(true);
            Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }
    private void Btn_Rarity_OnClick()
    {
        if (Go_RarityMask.activeInHierarchy)
        {
            Go_RarityMask.SetActive(false);
            Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_RarityMask.SetActive(true);
            Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }
    /// <summary>
    /// Choosing an option closes the dropdown, copies the option's Label text into the header, and
    /// refilters with the current part choice.
    /// </summary>
    private void OnButtonRarityClick(Button _button)
    {
        Go_RarityMask.SetActive(false);
        Img_Add_Rarity.transform.eulerAngles = new Vector3(0, 0, 180);
        for (int i = 0; i < BtnList_Rarity.Length; i++)
        {
            if (BtnList_Rarity[i].Equals(_button))
            {
                // Uses the equipment list cached by the equipment tab, so this path assumes that
                // tab has already built equipList.
                Txt_Rarity.text = UGUITool.GetChildControl<Text>(_button.gameObject, "Label").text;
                curEquipQualityIndex = i;
                SetEquipPagingItem(GetEquipList(curEquipQualityIndex, curEquipSlotIndex, equipList));
                break;
            }
        }
    }
    /// <summary>
    /// Same flow as the rarity option handler, but it changes the part filter and keeps the current
    /// rarity.
    /// </summary>
    private void OnButtonPartClick(Button _button)
    {
        Go_PartMask.SetActive(false);
        Img_Add_Part.transform.eulerAngles = new Vector3(0, 0, 180);
        for (int i = 0; i < BtnList_Part.Length; i++)
        {
            if (BtnList_Part[i].Equals(_button))
            {
                Txt_Part.text = UGUITool.GetChildControl<Text>(_button.gameObject, "Label").text;
                curEquipSlotIndex = i;
                SetEquipPagingItem(GetEquipList(curEquipQualityIndex, curEquipSlotIndex, equipList));
                break;
            }
        }
    }

    private void SetPagingType(int _id)
    {
        RefPowerSub data = RefPowerSub.GetRefData(_id);
        // An id of 0 is treated as a missing row, and the current view is left as it is.
        if (data.id == default(int))
        {
            return;
        }
        switch (data.type)
        {
            case CombatPowerFristGuideType.levelUp:
            case CombatPowerFristGuideType.getHero:
            case CombatPowerFristGuideType.heroUp:
            case CombatPowerFristGuideType.equipUp:
            case CombatPowerFristGuideType.ugcUp:
                Go_Layout.SetActive(true);
                Go_EquipLayout.SetActive(false);
                // Builds a new list on each visit and keeps only entries whose unlock level the
                // team has reached, so a level-up can make more entries appear.
                List<CombatPowerSecondGuideData> list = new List<CombatPowerSecondGuideData>();
                for (int i = 0; i < data.index.Count; i++)
                {
                    RefPowerSubDic dicData = RefPowerSubDic.GetRefData(data.index[i]);
                    if (dicData.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                    {
                        list.Add(new CombatPowerSecondGuideData(data.type, dicData.type, dicData.id));
                    }
                }
                SetPagingItem(list);
                break;
            case CombatPowerFristGuideType.getEquip:
                Go_Layout.SetActive(false);
                Go_EquipLayout.SetActive(true);
                // The equipment list is built only the first time this tab is shown; later visits
                // and every filter change reuse it.
                if (equipList == null)
                {
                    equipList = new List<CombatPowerSecondGuideData>();
                    for (int i = 0; i < data.index.Count; i++)
                    {
                        equipList.Add(new CombatPowerSecondGuideData(data.type, CombatPowerSecondGuideType.Equip, data.index[i]));
                    }
                }
                SetEquipPagingItem(GetEquipList(curEquipQualityIndex, curEquipSlotIndex,equipList));
                break;
            case CombatPowerFristGuideType.getRes:
                Go_Layout.SetActive(true);
                Go_EquipLayout.SetActive(false);
                List<CombatPowerSecondGuideData> resGuideList = new List<CombatPowerSecondGuideData>();
                for (int i = 0; i < data.index.Count; i++)
                {
                    // Resource entries are not filtered by unlock level, unlike the tab types
                    // above.
                    resGuideList.Add(new CombatPowerSecondGuideData(data.type,CombatPowerSecondGuideType.GetRes, data.index[i]));
                }
                SetPagingItem(resGuideList);
                break;
            default:
                break;
        }
        
    }

    private void SetPagingItem(List<CombatPowerSecondGuideData> _list)
    {
        powerUpScrollView.RefreshContent(_list);
    }

    private void SetEquipPagingItem(List<CombatPowerSecondGuideData> _list)
    {
        powerUpEquipScrollView.RefreshContent(_list);
    }

    private List<CombatPowerSecondGuideData> GetEquipList(int _quality, int _slot, List<CombatPowerSecondGuideData> _equipList)
    {
        // Works in two passes: first the rarity choice decides which entries go in, then the part
        // choice removes entries, and finally the result is sorted.
        List<CombatPowerSecondGuideData> list = new List<CombatPowerSecondGuideData>();
        switch (_quality)
        {
            case 0:
                // Option 0 takes the business object's recommended list instead of the cached
                // table list.
                list.AddRange(biz.EquipmentRecommend);
                break;
            case 1:
                list.AddRange(_equipList);
                break;
            case 2:
                // Options 2 to 6 keep entries whose item quality equals the option index, so
                // option 3 keeps quality-3 items.
                for (int i = 0; i < _equipList.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(_equipList[i].id).Quality == 2)
                    {
                        list.Add(_equipList[i]);
                    }
                }
                break;
            case 3:
                for (int i = 0; i < _equipList.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(_equipList[i].id).Quality == 3)
                    {
                        list.Add(_equipList[i]);
                    }
                }
                break;
            case 4:
                for (int i = 0; i < _equipList.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(_equipList[i].id).Quality == 4)
                    {
                        list.Add(_equipList[i]);
                    }
                }
                break;
            case 5:
                for (int i = 0; i < _equipList.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(_equipList[i].id).Quality == 5)
                    {
                        list.Add(_equipList[i]);
                    }
                }
                break;
            case 6:
                for (int i = 0; i < _equipList.Count; i++)
                {
                    if (RefUniformItem.GetRefdata(_equipList[i].id).Quality == 6)
                    {
                        list.Add(_equipList[i]);
                    }
                }
                break;
            default:
                break;
        }
        switch (_slot)
        {
            // Part option 0 applies no slot filter.
            case 0:
                //全部
                break;
            case 1:
                //武器
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 0)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            case 2:
                //衣服
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 1)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            case 3:
                //头肩
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 2)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            case 4:
                //鞋子
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 3)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            case 5:
                //腰带
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 4)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            case 6:
                //护手
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (RefEquip.GetRefData(list[i].id).Slot != 5)
                    {
                        list.Remove(list[i]);
                    }
                }
                break;
            default:
                break;
        }

        SortItem(list);

        return list;
    }

    /// <summary>
    /// 排序Item
    /// </summary>
    /// <param name="_itemList"></param>
    private void SortItem(List<CombatPowerSecondGuideData> _itemList)
    {
        // Sorts in place by quality from high to low, then by ItemID from high to low. For
        // example, (Q5, 100), (Q5, 200), (Q6, 50) become (Q6, 50), (Q5, 200), (Q5, 100).
        _itemList.Sort((a, b) =>
        {
            RefUniformItem aInfo = RefUniformItem.GetRefdata(a.id);
            RefUniformItem bInfo = RefUniformItem.GetRefdata(b.id);
            if (aInfo.Quality > bInfo.Quality)
            {
                return -1;
            }
            else if (aInfo.Quality < bInfo.Quality)
            {
                return 1;
            }
            else
            {
                if (aInfo.ItemID > bInfo.ItemID)
                {
                    return -1;
                }
                else if (aInfo.ItemID < bInfo.ItemID)
                {
                    return 1;
                }
            }
            return 0;
        });
    }
}
