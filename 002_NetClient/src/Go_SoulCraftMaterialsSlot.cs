/*
 * Renders one selectable material slot in a recyclable list for soul-craft strengthening. Init
 * binds a SoulCraftStrengthMaterial and fills the slot from one of two sources chosen by the last
 * digit of its ID. DoFirstToLast and DoLastToFirst re-run Init with the neighbouring item from the
 * owning PyxMaterialsScrollView. Clicking toggles the item's IsSelected flag and its ID's entry in
 * the parent's temporary selection list. The combined size of that list and ItemManager's selected
 * list is capped at five.
 */
using UnityEngine;
using LuaInterface;
using System.Collections.Generic;
using UnityEngine.UI;

public class Go_SoulCraftMaterialsSlot : InfiniteItem
{
    private Button Btn_EquipSlot;
    private Image Img_ItemIBg;
    private Image Img_ItemIcon;
    private Image Img_QualityFrame;
    private Text Txt_EquipName;
    private Text Txt_StrengthLevel;
    private Text Txt_EquipType;
    private Text Txt_RefineLvl;
    private Text Txt_Num;
    private Image Checkmark;
    private GameObject Go_Selected;
    private int Id;
    /// <summary>
    /// Bound data for the current Init; the click handler writes IsSelected and the parent's
    /// temporary list through it.
    /// </summary>
    private SoulCraftStrengthMaterial item;
    /// <summary>
    /// Keeps the child lookups in GetController to the first Init, since recycled slots are
    /// initialised many times.
    /// </summary>
    private bool isAlreadyGetController = false;
    private PyxMaterialsScrollView pyxMaterialsScrollRect
    {
        get
        {
            // The `as` cast yields null when the owning scroll rect is some other type, so the
            // recycle overrides need a PyxMaterialsScrollView owner.
            if (scrollRect != null)
            {
                return scrollRect as PyxMaterialsScrollView;
            }
            return null;
        }
    }

    private void GetController()
    {
        Btn_EquipSlot=UGUITool.GetChildControl<Button>(gameObject, "Go_EquipSlot/Img_BG");
        Img_ItemIBg=UGUITool.GetChildControl<Image>(gameObject, "Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
        Img_ItemIcon=UGUITool.GetChildControl<Image>(gameObject, "Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
        Img_QualityFrame=UGUITool.GetChildControl<Image>(gameObject, "Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
        Txt_EquipName=UGUITool.GetChildControl<Text>(gameObject, "Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
        Txt_StrengthLevel=UGUITool.GetChildControl<Text>(gameObject, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_EquipType=UGUITool.GetChildControl<Text>(gameObject, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_EquipType");
        Txt_RefineLvl=UGUITool.GetChildControl<Text>(gameObject, "Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
        Txt_Num=UGUITool.GetChildControl<Text>(gameObject, "Go_EquipSlot/Go_EquipStrengthExp/Txt_Num");
        Checkmark=UGUITool.GetChildControl<Image>(gameObject, "Go_EquipSlot/Img_ToggleBackground/Checkmark");
        // Found with transform.Find rather than UGUITool, so a missing child throws here instead
        // of later.
        Go_Selected = transform.Find("Go_EquipSlot/Img_BG_Selected").gameObject;
    }
    public void Init(SoulCraftStrengthMaterial _item)
    {
        if (!isAlreadyGetController)
        {
            GetController();
            isAlreadyGetController = true;
        }
        Id = _item.ID;
        item = _item;
        // Clearing first keeps a reused slot from collecting one extra click handler per Init.
        Btn_EquipSlot.onClick.RemoveAllListeners();
        Btn_EquipSlot.onClick.AddListener(Btn_EquipSlot_OnClick);
        // Both selection visuals mirror the stored flag, so a recycled slot shows the state of its
        // new item and not its previous one.
        Checkmark.gameObject.SetActive(_item.IsSelected);
        Go_Selected.SetActive(_item.IsSelected);
        // The last digit of the ID picks the source and ID/10 is the lookup key: 12341 reads
        // uniform item 1234, 12342 reads backpack equip 1234. Any other last digit leaves the
        // icons and texts as they were.
        if (Id % 10 == 1)
        {
            RefUniformItem TableData=RefUniformItem.GetRefdata(Id/10);
            RefIcon.SetSprite(Img_ItemIBg, string.Format("equipQualityBG_{0}", TableData.Quality));
            RefIcon.SetSprite(Img_ItemIcon, TableData.Icon);
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", TableData.Quality));
            Txt_EquipName.text = GameMessage.GetLang(TableData.Name);
            Txt_EquipName.color = Constant.QualityColor[TableData.Quality];
            Txt_StrengthLevel.gameObject.SetActive(false);
            Txt_RefineLvl.gameObject.SetActive(false);
            Txt_EquipType.gameObject.SetActive(false);
            // The value shown comes from RefPyxExp keyed by the same ID/10.
            Txt_Num.text = RefPyxExp.GetRefData(Id/10).Exp.ToString();
        }
        else if (Id % 10 == 2)
        {
            HeroEquip TableData = Singleton<ItemManager>.Instance.GetEquipFromBackpack(Id / 10);
            RefIcon.SetSprite(Img_ItemIBg, string.Format("equipQualityBG_{0}", TableData.Item.UniformRefdata.Quality));
            RefIcon.SetSprite(Img_ItemIcon, TableData.Item.UniformRefdata.Icon);
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", TableData.Item.UniformRefdata.Quality));
            Txt_EquipName.text = GameMessage.GetLang(TableData.Item.UniformRefdata.Name);
            Txt_EquipName.color = Constant.QualityColor[TableData.Item.UniformRefdata.Quality];
            Txt_RefineLvl.color = Constant.QualityColor[TableData.Item.UniformRefdata.Quality];
            // An enchant level of 0 hides the strength text instead of showing level zero.
            if (TableData.EnchantLvl.Value == 0)
            {
                Txt_StrengthLevel.gameObject.SetActive(false);
            }
            else
            {
                Txt_StrengthLevel.gameObject.SetActive(true);
                Txt_StrengthLevel.text = GameMessage.GetLang("EquipUpgradeLevel", TableData.EnchantLvl.Value);
            }
            if (TableData.PyxBreakLv.Value == 0)
            {
                Txt_RefineLvl.gameObject.SetActive(false);
            }
            else
            {
                Txt_RefineLvl.gameObject.SetActive(true);
                // A refine level of 3 shows as "+3".
                Txt_RefineLvl.text = string.Format("+{0}",TableData.PyxBreakLv.Value);
            }
            Txt_EquipType.text = GameMessage.GetLang(TableData.refEquipData.TypeName);
            Txt_EquipType.gameObject.SetActive(true);
            // The value shown is looked up by the equip's quality and enchant level together.
            Txt_Num.text = RefPyxUp.GetRefData(TableData.Item.UniformRefdata.Quality, TableData.EnchantLvl.Value).Exp.ToString();
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // Requires the owner to be a PyxMaterialsScrollView; the slot is then rebound to whatever
        // GetNextItem returns.
        Init(pyxMaterialsScrollRect.GetNextItem());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        Init(pyxMaterialsScrollRect.GetLastItem());
    }

    private void Btn_EquipSlot_OnClick()
    {
        // The checkmark's visibility is the toggle state the click reads.
        if (Checkmark.gameObject.activeInHierarchy)
        {
            Checkmark.gameObject.SetActive(false);
            Go_Selected.SetActive(false);
            item.IsSelected = false;
            // List.Remove drops only the first entry equal to Id; the loop below then removes at
            // most one more matching entry.
            item.parent.tempSelectedPyxUpMaterialList.Remove(Id);
            for (int i = 0; i < item.parent.tempSelectedPyxUpMaterialList.Count; i++)
            {
                if (item.parent.tempSelectedPyxUpMaterialList[i]==Id)
                {
                    item.parent.tempSelectedPyxUpMaterialList.Remove(item.parent.tempSelectedPyxUpMaterialList[i]);
                    break;
                }
            }
        }
        else
        {
            // Counts both lists together: with 3 already in ItemManager and 2 in the temporary
            // list, 3 + 2 = 5 and the click only shows the limit tip.
            if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count + item.parent.tempSelectedPyxUpMaterialList.Count >= 5)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftItemLimit"), 200.0f, 1.0f);
                return;
            }
            item.parent.tempSelectedPyxUpMaterialList.Add(Id);
            Checkmark.gameObject.SetActive(true);
            Go_Selected.SetActive(true);
            item.IsSelected = true;
        }
    }
}
