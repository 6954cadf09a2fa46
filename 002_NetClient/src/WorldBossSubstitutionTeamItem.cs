/*
 * Drives one slot in the world boss substitute team editor. InitInfo must run before clicks: it
 * stores the hero and slot index, and locks the slot when team level is below the slot's entry in
 * a semicolon-separated level setting. Clicking a filled slot clears its hero from the shared
 * substitution list, notifies listeners and recomputes team power. Clicking an empty locked slot
 * shows the level it unlocks at.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class WorldBossSubstitutionTeamItem : MonoBehaviour, IPointerClickHandler
{
    private HeroPortraitCtrl heroCtrl;

    private TeamEditBiz Biz;

    private GameObject Go_Lock;

    private int heroID;

    private int index;

    private bool isUnlock;

    void Awake()
    {
        heroCtrl = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "HeroHeadPortraitCtrl");
        Go_Lock = transform.Find("Go_Lock").gameObject;
    }

    public void InitInfo(TeamEditBiz _biz, int _index ,int _heroID = 0)
    {
        Biz = _biz;
        heroID = _heroID;
        index = _index;
        heroCtrl.gameObject.SetActive(!(_heroID == 0));
        // Entries are indexed by slot, e.g. a setting of "1;20;40" with index 1 unlocks the slot
        // at team level 20.
        string[] unlockLevels = RefGeneral.GetStringValue("WorldBossHeroSlotUnlockLevels", string.Empty).Split(new char[] { ';' });
        isUnlock = (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= int.Parse(unlockLevels[_index]));
        Go_Lock.SetActive(!isUnlock);
        if (_heroID != 0) {
            var heroInfo = HeroModule.BizHero.GetBoHeroData(_heroID);
            heroCtrl.SetContent(heroInfo.id, heroInfo.rankLevel, heroInfo.level, heroInfo.starLevel);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (heroID != 0)
        {
            // The hero's entry is set to 0 rather than removed, so the list keeps its length and
            // other heroes keep their positions.
            if (Biz.mBattleTeamBiz.SubstitutionList.Contains(heroID))
            {
                int tempIndex = Biz.mBattleTeamBiz.SubstitutionList.IndexOf(heroID);
                Biz.mBattleTeamBiz.SubstitutionList[tempIndex] = 0;

                // The battle-team handler is raised first, then the editor's own handler, then
                // combat power is recomputed from the updated list.
                if (Biz.mBattleTeamBiz.OnSubstitutionListChangeHandler != null) 
                {
                    Biz.mBattleTeamBiz.OnSubstitutionListChangeHandler();
                }

                if (Biz.OnSubstitutionListChangeHandler != null)
                {
                    Biz.OnSubstitutionListChangeHandler();
                }

                //更新战队战斗力
                Biz.CalcTeamCombatPower();
            }
        }
        else
        {
            if (!isUnlock)
            {
                string[] unlockLevels = RefGeneral.GetStringValue("WorldBossHeroSlotUnlockLevels", string.Empty).Split(new char[] { ';' });
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("WorldBossSeatUnlockTip"), int.Parse(unlockLevels[index])),200);
            }
        }

        // Runs on every click, whichever branch above was taken.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
    }
}
