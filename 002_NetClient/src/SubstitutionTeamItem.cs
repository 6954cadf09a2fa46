/*
 * Drives one substitute slot in the team-edit view: Awake caches the child widgets and hooks the
 * two buttons, InitInfo fills the slot for a slot index and an optional hero, and the buttons act
 * on the TeamEditBiz given there. Each slot index picks two hero properties, scaled by
 * BattleTeamMgr multipliers, shown as bonuses. Cancelling removes the hero from the battle team's
 * substitution list and notifies both bizs before recalculating combat power. InitInfo must run
 * before either button is clicked, since both read Biz.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubstitutionTeamItem : MonoBehaviour
{

    GameObject parent;

    GameObject goAttribute;
    HeroPortraitCtrl heroCtrl;
    Button imgLock;
    Text hptxtAttribute;
    Text satxtAttribute;
    Button btnCancel;

    int heroID;
    int index;
    TeamEditBiz Biz;
    HeroModule.BoHeroInfoStruct boHero;

    void Awake()
    {
        goAttribute = transform.Find("Go_Attribute").gameObject;
        heroCtrl = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "HeroHeadPortraitCtrl");
        imgLock = UGUITool.GetChildControl<Button>(gameObject, "Img_Lock");
        hptxtAttribute = UGUITool.GetChildControl<Text>(gameObject, "Go_Attribute/Go_Attribute_1/Txt_Attribute");
        satxtAttribute = UGUITool.GetChildControl<Text>(gameObject, "Go_Attribute/Go_Attribute_2/Txt_Attribute");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Btn_Cancel");
        btnCancel.onClick.AddListener(BtnCancelOnClick);
        imgLock.onClick.AddListener(BtnImgLockOnClick);
    }
    void OnDestroy()
    {
        // Drops the listeners added in Awake.
        btnCancel.onClick.RemoveAllListeners();
        imgLock.onClick.RemoveAllListeners();
    }
    #region 按键
    public void BtnImgLockOnClick()
    {
        // The tip text comes from "GeneralLock" filled with the level at which this slot unlocks.
        string _str = GameMessage.GetLang("GeneralLock", Biz.mBattleTeamBiz.UnlockSubstitutionLevel(index));
        GameMessage.TipsMessage(_str, 200, 1f);
    }

    public void BtnCancelOnClick()
    {
        // heroID 0 means an empty slot; the hero must also still be in the substitution list.
        if (heroID != 0 && Biz.mBattleTeamBiz.SubstitutionList.Contains(heroID))
        {
            int slotIndex;
            // IndexOf gives the first slot holding this hero; writing 0 there empties it.
            slotIndex = Biz.mBattleTeamBiz.SubstitutionList.IndexOf(heroID);
            Biz.mBattleTeamBiz.SubstitutionList[slotIndex] = 0;
            // The battle team's handler runs first, then the team-edit handler, then combat power
            // is recalculated.
            if (Biz.mBattleTeamBiz.OnSubstitutionListChangeHandler != null)
            {
                Biz.mBattleTeamBiz.OnSubstitutionListChangeHandler();
            }
            if (Biz.OnSubstitutionListChangeHandler != null)
            {
                Biz.OnSubstitutionListChangeHandler();
            }
            Biz.CalcTeamCombatPower();
        }
    }
    #endregion

    /// <summary>
    /// 填充数据
    /// </summary>
    public void InitInfo(TeamEditBiz _biz, int _index, int _heroID = 0)
    {
        Biz = _biz;
        heroID = _heroID;
        index = _index;
        // For indices outside 0 to 2 the slot stays locked and both bonuses stay 0.
        bool isUnLcok = false;
        int attritube1 = 0;
        int attritube2 = 0;
        switch (_index)
        {
            case 0:
                if (_heroID != 0)
                {
                    // The product is cast to int, which truncates: 1234 Hp × 0.1 = 123.4 shows as
                    // "+ 123".
                    attritube1 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.Hp) * BattleTeamMgr.Instance.Substitution1HpAdd);
                    attritube2 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.SuperArmor) * BattleTeamMgr.Instance.Substitution1SuperArmorAdd);
                }
                isUnLcok = Biz.mBattleTeamBiz.IsUnlockSubstitutionList(0);
                break;
            case 1:
                if (_heroID != 0)
                {
                    attritube1 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.PhysDef) * BattleTeamMgr.Instance.Substitution2PhyDefAdd);
                    attritube2 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.MagicDef) * BattleTeamMgr.Instance.Substitution2MagDefAdd);
                }
                isUnLcok = Biz.mBattleTeamBiz.IsUnlockSubstitutionList(1);
                break;
            case 2:
                if (_heroID != 0)
                {
                    attritube1 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.PhysAtk) * BattleTeamMgr.Instance.Substitution3PhyAdd);
                    attritube2 = (int)(HeroModule.BizHero.GetProperty(_heroID, ActorPropertyType.MagicAtk) * BattleTeamMgr.Instance.Substitution3MagAdd);
                }
                isUnLcok = Biz.mBattleTeamBiz.IsUnlockSubstitutionList(2);
                break;
        }
        btnCancel.gameObject.SetActive(_heroID != 0);
        // The lock depends only on the slot index, not on whether a hero is set.
        imgLock.gameObject.SetActive(!isUnLcok);
        goAttribute.gameObject.SetActive(_heroID != 0);
        heroCtrl.gameObject.SetActive(_heroID != 0);
        if (_heroID != 0)
        {
            // Portrait and texts are refreshed only with a hero; an empty slot keeps old values
            // but hides them.
            boHero = HeroModule.BizHero.GetBoHeroData(_heroID);
            heroCtrl.SetContent(boHero.id, boHero.rankLevel, boHero.level, boHero.starLevel);
            hptxtAttribute.text = string.Format("+ {0}", attritube1);
            satxtAttribute.text = string.Format("+ {0}", attritube2);
        }
    }
}
