/*
 * Shows a detail card for one trap tile: its icon, name, level, description and up to five stat
 * rows. AddSubscribe casts the window's business object and draws its tile at once, so the card is
 * drawn once per subscribe and is not refreshed afterwards. The trap row is looked up by the
 * tile's id and level, and that row's actorID then selects the actor row that supplies the attack
 * values. Each stat row is a nested AttributeInfoPanel bound to a fixed child slot, which is shown
 * and filled only when its value is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGCTrapInfoWin : UIBaseWindow
{

    GameObject mGoCardInfo;

    Image imgIcon;
    Image imgCardFrame;
    Text txtLevel;
    Text txtName;
    Text txtType;
    Text txtGrade;
    Text txtDescription;

    GameObject mGoCardAttrib;
    /// <summary>
    /// Slots by index: 0 physical attack, 1 magic attack, 2 damage over time, 3 effect time, 4
    /// interval, as filled by DrawTrapInfo.
    /// </summary>
    AttributeInfoPanel[] attributePanelSet;

    UGCTrapInfoBiz biz;

    /// <summary>
    /// Awake初始化gui属性
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mGoCardInfo = this.transform.Find("Go_Info/Go_LayoutList/Go_ItemInfo").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(mGoCardInfo, "Img_Icon");
        txtName = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(mGoCardInfo, "Txt_Interduce");
        txtType = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_TypeName");
        txtGrade = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Grade/Txt_GradeNum");
        imgCardFrame = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Frame");
        mGoCardAttrib = this.transform.Find("Go_Info/Go_LayoutList/Go_AttributeList").gameObject;
        // Six panels are bound, one per child named Go_Attribute0 through Go_Attribute5. Each
        // child must exist under Go_AttributeList, because Transform.Find returns null and reading
        // .gameObject from it throws.
        attributePanelSet = new AttributeInfoPanel[6];
        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            attributePanelSet[i] = new AttributeInfoPanel();
            attributePanelSet[i].BindController(mGoCardAttrib.transform.Find("Go_Attribute" + i).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast gives null when the window was opened with another business type. InitWinInfo
        // runs right after it and reads biz.tile, so the biz must be a UGCTrapInfoBiz that carries
        // a tile.
        biz = windowBiz as UGCTrapInfoBiz;
        InitWinInfo();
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
    }


    void InitWinInfo()
    {
        DrawTrapInfo(biz.tile);
    }

    void DrawTrapInfo(UGCTile _tile)
    {
        // The row is keyed on id and level together, and the level text below comes from this row
        // rather than from the tile.
        RefUGCTrap refUgcTrap = RefUGCTrap.GetRefData(_tile.id, _tile.level);
        RefIcon.SetSprite(imgIcon, refUgcTrap.icon);
        txtName.text = GameMessage.GetLang(refUgcTrap.trapName);
        txtLevel.text = GameMessage.GetLang("LvKey") + refUgcTrap.level;
        txtDescription.text = GameMessage.GetLang(refUgcTrap.trapDesc);
        // Every trap gets the same fixed type label key.
        txtType.text = GameMessage.GetLang("Card_Atk");

        //draw damage    
        RefActor refActor = RefActor.GetRefData(refUgcTrap.actorID);

        //物攻
        attributePanelSet[0].SetActive(refActor.PhysAtk > AppConst.INT_ZERO);
        if (refActor.PhysAtk > AppConst.INT_ZERO)
        {
            string iconKey = "UGC_PhyAttackIcon";
            string propertyName = GameMessage.GetLang(RefProperties.GetRefData((int)AttributeID.PhyAtk).Name);
            string propertyValue = refActor.PhysAtk.ToString();
            attributePanelSet[0].DrawAttributeInfo(iconKey, propertyName, propertyValue);
        }

        //法攻
        attributePanelSet[1].SetActive(refActor.MagicAtk > AppConst.INT_ZERO);
        if (refActor.MagicAtk > AppConst.INT_ZERO)
        {
            string iconKey = "UGC_MagAttackIcon";
            string propertyName = GameMessage.GetLang(RefProperties.GetRefData((int)AttributeID.MagAtk).Name);
            string propertyValue = refActor.MagicAtk.ToString(); 
            attributePanelSet[1].DrawAttributeInfo(iconKey, propertyName, propertyValue);
        }

        //draw state effect
        //dot

        attributePanelSet[2].SetActive(refUgcTrap.dotEffectType > 0);
        if (refUgcTrap.dotEffectType > 0)
        {
            // The icon key is built from the effect type, e.g. type 2 gives Icon_Dot2.
            string iconKey = string.Format("Icon_Dot{0}", refUgcTrap.dotEffectType);
            string propertyName = GameMessage.GetLang("DotDamage");
            // The stored value is scaled by 0.001 as a double. For example, 5000 shows as "5 %"
            // and 1250 as "1.25 %".
            string propertyValue = (refUgcTrap.dotDmgPer * 0.001) + " %";
            attributePanelSet[2].DrawAttributeInfo(iconKey, propertyName, propertyValue);
        }
        //effectTime
        attributePanelSet[3].SetActive(refUgcTrap.effectTime > AppConst.FLOAT_ZERO);
        if (refUgcTrap.effectTime > AppConst.FLOAT_ZERO)
        {
            string iconKey = "UGC_DurationIcon";
            string propertyName = GameMessage.GetLang("Duration");
            // This value is also scaled by 0.001f, so 3000 displays as 3 and 1500 as 1.5. The
            // label adds no unit.
            string propertyValue = (refUgcTrap.effectTime * 0.001f).ToString();
            attributePanelSet[3].DrawAttributeInfo(iconKey, propertyName, propertyValue);
        }
        //intervalTime
        attributePanelSet[4].SetActive(refUgcTrap.intervalTime > AppConst.FLOAT_ZERO);
        if (refUgcTrap.intervalTime > AppConst.FLOAT_ZERO)
        {
            string iconKey = "UGC_IntervalIcon";
            string propertyName = GameMessage.GetLang("Interval");
            string propertyValue = (refUgcTrap.intervalTime * 0.001f) + "";
            attributePanelSet[4].DrawAttributeInfo(iconKey, propertyName, propertyValue);
        }
    }

    /// <summary>
    /// Holds the icon and two text controls of one stat slot. BindController must run before
    /// SetActive or DrawAttributeInfo, because both read the fields it sets.
    /// </summary>
    public class AttributeInfoPanel
    {
        GameObject parent;

        Image imgIcon;
        Text txtValue;
        Text txtName;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtName = parent.GetChildControl<Text>("Txt_Name");
            txtValue = parent.GetChildControl<Text>("Txt_Value");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawAttributeInfo(string _iconKey, string _name, string _value)
        {
            // Only the sprite and the two texts change here, and visibility is left to SetActive.
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtValue.text = _value;
            txtName.text = _name;
        }

    }


}
