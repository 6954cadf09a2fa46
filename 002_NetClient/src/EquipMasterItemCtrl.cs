/*
 * One clickable row in the equipment-master list: it shows an equipment's icon, frame and name,
 * and its progress toward a level requirement for a chosen master type. Awake finds the child
 * controls by path, Init stores the equipment, and SetState picks the type and fills the bar.
 * SetState reads the equipment, so Init must come first. A click sets the shown equipment, sends
 * HeroEquipWin's matching slot panel to that type's page, and closes EquipMasterWin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipMasterItemCtrl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_BG;
    private Image Img_Icon;
    private Image Img_Frame;
    private Text Txt_Name;
    private Slider Pgb_Schedule;
    private Text Txt_Num;
    
    private HeroEquip equip;
    /// <summary>
    /// A row clicked before SetState is handled as EquipUpgrade.
    /// </summary>
    private EquipMasterType type = EquipMasterType.EquipUpgrade;

    private void Awake()
    {
        Img_BG = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_BG");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Frame");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        Pgb_Schedule = UGUITool.GetChildControl<Slider>(gameObject, "Pgb_Schedule");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Pgb_Schedule/Txt_Num");
    }

    public void Init(HeroEquip _equip)
    {
        equip = _equip;
        RefIcon.SetSprite(Img_Icon, _equip.Item.UniformRefdata.Icon);
        // Quality indexes itemBgKeySet, itemFrameKeySet and QualityColor, so each must cover every
        // quality value.
        RefIcon.SetSprite(Img_BG, Constant.itemBgKeySet[_equip.Item.UniformRefdata.Quality]);
        RefIcon.SetSprite(Img_Frame, Constant.itemFrameKeySet[_equip.Item.UniformRefdata.Quality]);
        Txt_Name.text = GameMessage.GetLang(_equip.Item.UniformRefdata.Name);
        Txt_Name.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        
    }

    public void SetState(EquipMasterType _type,int _condition)
    {
        type = _type;
        int _num = 0;
        // The type chooses which level counts. RelicUpgrade reads EnchantLvl like EquipUpgrade,
        // and any type not listed leaves _num at 0.
        switch (_type)
        {
            case EquipMasterType.EquipUpgrade:
                _num = equip.EnchantLvl.Value;
                break;
            case EquipMasterType.EquipRefine:
                _num = equip.RefineLv.Value;
                break;
            case EquipMasterType.EquipStarUp:
                _num = equip.StarLv.Value;
                break;
            case EquipMasterType.RelicUpgrade:
                _num = equip.EnchantLvl.Value;
                break;
            case EquipMasterType.RelicTranscend:
                _num = equip.PyxBreakLv.Value;
                break;
        }
        // A level of 0 skips the division, so a condition of 0 with level 0 gives 0 and never NaN.
        // For example, level 3 of 5 sets 0.6 and shows "3/5"; Slider clamps values past its
        // maximum.
        if (_num == 0)
        {
            Pgb_Schedule.value = 0;
        }
        else
        {
            Pgb_Schedule.value = (float)_num / _condition;
        }
        
        Txt_Num.text = string.Format("{0}/{1}", _num, _condition);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is reported before any check, so a refused transcend is reported too.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
        // Transcend needs quality 4 or higher; lower quality shows a tip and stops before any
        // window changes.
        if (type == EquipMasterType.RelicTranscend && equip.Item.UniformRefdata.Quality < 4)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxBreakLimit"), 200f, 1f);
            return;
            
        }
        HeroInfoWin _win = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        // HeroInfoWin's toggle and CurShowEquip are set before HeroEquipWin is looked up. If it is
        // missing, the method returns and EquipMasterWin stays open.
        _win.SetEquipTogByEquipMaster();
        Singleton<ItemManager>.Instance.CurShowEquip.Value = equip;
        HeroEquipWin _equpWin = Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin");
        if (_equpWin == null)
        {
            return;
        }
        // Slots 0 to 3 map to __NormalEquip entries and 4 to 5 to HallowsEquip entries. Other
        // slots skip the jump but still close EquipMasterWin.
        switch (equip.refEquipData.Slot)
        {
            case 0:
                _equpWin.__NormalEquip[0].QuicklySkipByEquipMaster(type);
                break;
            case 1:
                _equpWin.__NormalEquip[1].QuicklySkipByEquipMaster(type);
                break;
            case 2:
                _equpWin.__NormalEquip[2].QuicklySkipByEquipMaster(type);
                break;
            case 3:
                _equpWin.__NormalEquip[3].QuicklySkipByEquipMaster(type);
                break;
            case 4:
                _equpWin.HallowsEquip[0].QuicklySkipByEquipMaster(type);
                break;
            case 5:
                _equpWin.HallowsEquip[1].QuicklySkipByEquipMaster(type);
                break;

        }
        Singleton<UIWindowController>.Instance.CloseWindow("EquipMasterWin", true);
    }

}
