/*
 * Fills one row of an item's list of ways to get it, from the RefItemIndex table, and wires the
 * row's Go button. Awake caches the child controls by name, so Initialize must run after Awake.
 * Initialize looks up the entry, chooses where the name comes from by the entry's type, shows the
 * lock overlay from CheckUnLock and rebinds the button. CheckUnLock is static, so callers can test
 * a way without a row: stage ways go to ChapterModel, and the rest are mapped through
 * GetFunctionId to a RefFunctionOpen gate. OnGoClick switches on the stored entry's type to a
 * QuicklySkipProcessor jump.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获取途径
/// One row of the ways to get an item (a RefItemIndex entry): its icon, name and text,
/// whether the way is open yet, and a button that goes there.
/// </summary>
public class AcquiringItem : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and read by OnGoClick. It holds the entry last shown, so a reused row
    /// always jumps to the way it currently displays.
    /// </summary>
    public RefItemIndex acquiring_item;

    private Image imgIcon;
    private Text txtName;
    private Text txtDescription;
    private GameObject goLock;
    private Button btnGo;

    void Awake()
    {
        // Controls are found by exact child name, so renaming a child in the prefab breaks these
        // lookups.
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Txt_Description");
        // Unlike the others, this uses transform.Find directly; if Img_Lock is missing, Find
        // returns null and reading .gameObject throws.
        goLock = transform.Find("Img_Lock").gameObject;
        btnGo = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
    }

    /// <summary>
    /// Shows the way _id (a RefItemIndex id; a stage way's id is also its RefChallenge id).
    /// </summary>
    public void Initialize(int _id)
    {
        acquiring_item = RefItemIndex.GetRefData(_id);
        // An entry with no icon leaves the Image's current sprite in place, for example the sprite
        // from an earlier Initialize on a reused row.
        if (!string.IsNullOrEmpty(acquiring_item.icon))
        {
            RefIcon.SetSprite(imgIcon, acquiring_item.icon);
        }
        // Stage ways take their name key from the challenge table under the same id; other ways
        // use the entry's own name key. Both keys are localized through GameMessage.GetLang.
        if (acquiring_item.type == ItemObtainType.StageFight)
        {
            txtName.text = GameMessage.GetLang(RefChallenge.GetRefdata(_id).name);
        }
        else
        {
            txtName.text = GameMessage.GetLang(acquiring_item.name);
        }
        txtDescription.text = GameMessage.GetLang(acquiring_item.escriptic);
        // The lock overlay is the inverse of the unlock test. The Go button is bound either way,
        // so a locked row can still be clicked.
        goLock.SetActive(!CheckUnLock(_id));
        // Clearing the listeners first keeps a re-initialized row from stacking handlers, which
        // would fire OnGoClick several times per click.
        btnGo.onClick.RemoveAllListeners();
        btnGo.onClick.AddListener(OnGoClick);
    }

    /// <summary>
    /// A stage way is open once its stage is; another way once the function it belongs to is open
    /// for the team level (ways of no gated function are always open).
    /// </summary>
    public static bool CheckUnLock(int _id)
    {
        RefItemIndex _ref = RefItemIndex.GetRefData(_id);
        if (_ref.type == ItemObtainType.StageFight)
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>().CheckChallengeUnlockForChallengeId(_id);
        }
        // Zero from GetFunctionId means no gate, so the way counts as open without checking the
        // team level.
        int _functionId = GetFunctionId(_ref.type);
        if (_functionId == 0)
        {
            return true;
        }
        // Both conditions must hold, and both come from the same RefFunctionOpen row. Example:
        // with TeamLevelNeed 20 and a team level of 19, this returns false even when the function
        // itself is open.
        return RefFunctionOpen.IsFunctionOpen(_functionId) && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(_functionId).TeamLevelNeed;
    }

    /// <summary>
    /// The function a way belongs to; 0 for a way no function gates.
    /// </summary>
    private static int GetFunctionId(ItemAcquiringType _type)
    {
        // Several ways share one gate, for example pointShop and arena both map to Duel. A new way
        // type with no case here falls to default and is treated as ungated.
        switch (_type)
        {
            case ItemAcquiringType.pointShop:
            case ItemAcquiringType.arena:
                return (int)FunctionOpenDefineEnum.Duel;
            case ItemAcquiringType.trial:
                return (int)FunctionOpenDefineEnum.TrialPlaceID;
            case ItemAcquiringType.tower:
            case ItemAcquiringType.towerShop:
                return (int)FunctionOpenDefineEnum.TowerPlaceID;
            case ItemAcquiringType.dueShop:
                return (int)FunctionOpenDefineEnum.DuelistPlaceID;
            case ItemAcquiringType.Boss:
            case ItemAcquiringType.synchronize:
                return (int)FunctionOpenDefineEnum.BossChallenge;
            case ItemAcquiringType.worldBoss:
                return (int)FunctionOpenDefineEnum.WorldBoss;
            case ItemAcquiringType.plunder:
                return (int)FunctionOpenDefineEnum.RobPlaceID;
            case ItemAcquiringType.guildShop:
                return (int)FunctionOpenDefineEnum.Activity;
            case ItemAcquiringType.smelt:
            case ItemAcquiringType.resolve:
                return (int)FunctionOpenDefineEnum.Smelter;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Goes to the way; the jump itself tells the player when the way is still locked.
    /// </summary>
    private void OnGoClick()
    {
        // A rune window closed for this way shows its info panel again when rolled back to.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("RuneOperationWin"))
        {
            RuneOperationWin.isCloseByAcquiringItem = true;
        }
        // A type with no case here does nothing on click. The stage case passes the entry's own id
        // as the challenge to open.
        switch (acquiring_item.type)
        {
            case ItemAcquiringType.stage:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(acquiring_item.id);
                break;
            case ItemAcquiringType.diaShop:
                QuicklySkipProcessor.GotoRecharge();
                break;
            case ItemAcquiringType.quickBuy:
                QuicklySkipProcessor.GotoBuyEnergy();
                break;
            case ItemAcquiringType.pointShop:
            case ItemAcquiringType.arenaShop:
                QuicklySkipProcessor.GotoReputationShop();
                break;
            case ItemAcquiringType.manaShop:
            case ItemAcquiringType.MysteryShop:
                QuicklySkipProcessor.GotoMysteryStore();
                break;
            case ItemAcquiringType.summon:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            case ItemAcquiringType.ugcShop:
            case ItemAcquiringType.ugc:
                QuicklySkipProcessor.GotoUGCShop();
                break;
            case ItemAcquiringType.towerShop:
                QuicklySkipProcessor.GotoTowerShop();
                break;
            case ItemAcquiringType.dueShop:
                QuicklySkipProcessor.GotoDuelistShop();
                break;
            case ItemAcquiringType.Boss:
            case ItemAcquiringType.synchronize:
                QuicklySkipProcessor.GotoBossChallenge();
                break;
            case ItemAcquiringType.trial:
                QuicklySkipProcessor.GotoTrial();
                break;
            case ItemAcquiringType.arena:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case ItemAcquiringType.tower:
                QuicklySkipProcessor.GotoTower();
                break;
            case ItemAcquiringType.worldBoss:
                QuicklySkipProcessor.GotoWorldBoss();
                break;
            case ItemAcquiringType.plunder:
                QuicklySkipProcessor.GotoRob();
                break;
            case ItemAcquiringType.resolve:
            case ItemAcquiringType.smelt:
                QuicklySkipProcessor.GotoSmelterViewWin();
                break;
            case ItemAcquiringType.guildShop:
                QuicklySkipProcessor.GotoGuildShop();
                break;
            case ItemAcquiringType.hotshop:
                QuicklySkipProcessor.GotoHotShop();
                break;
            case ItemAcquiringType.heroshop:
                QuicklySkipProcessor.GotoVipHeroShop();
                break;
            case ItemAcquiringType.equipshop:
                QuicklySkipProcessor.GotoVipEquipShop();
                break;
            case ItemAcquiringType.vipshop:
                QuicklySkipProcessor.GotoVipGiftShop();
                break;
            case ItemAcquiringType.vipugcshop:
            case ItemAcquiringType.ugcMaterialShop:
                QuicklySkipProcessor.GotoVipUGCShop();
                break;
            case ItemAcquiringType.weaponMaterialShop:
                QuicklySkipProcessor.GotoWeaponMaterialShop();
                break;
        }
    }
}
