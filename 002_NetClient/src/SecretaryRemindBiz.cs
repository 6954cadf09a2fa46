/*
 * Backs the secretary reminder window. On construction it reads the highest-priority pending
 * reminder from the shared SecretaryRemindModel. It then maps a chosen reminder to the screen that
 * handles it and forwards a dismissal to the model. The window reads secretaryRemindEvent,
 * navigates with GotosecretaryRemindEvent and closes a reminder with SetsecretaryRemindEventOver,
 * after which the model drops it and notifies its listeners.
 */
using UnityEngine;


public class SecretaryRemindBiz : CatBizBase
{
    private SecretaryRemindModel m_Model;
    private SecretaryRemindEvent m_secretaryRemindEvent;

    /// <summary>
    /// Fetched lazily from PersistentMgr on first use and cached in m_Model, so later calls skip
    /// the lookup.
    /// </summary>
    private SecretaryRemindModel model
    {
        get
        {
            return m_Model ?? (m_Model = Singleton<PersistentMgr>.Instance.GetInterface<SecretaryRemindModel>());
        }
    }

    public SecretaryRemindEvent secretaryRemindEvent
    {
        get
        {
            return m_secretaryRemindEvent;
        }
    }

    public SecretaryRemindBiz()
    {
        // Snapshot taken once: later changes to the model's list do not update
        // secretaryRemindEvent. With an empty list the out value is SecretaryRemindEvent.None.
        model.GetFirstPrioritysecretaryRemindEvent(out m_secretaryRemindEvent);
    }

    public void GotosecretaryRemindEvent(SecretaryRemindEvent _event)
    {
        // Each reminder type opens its matching screen; None and any value not listed fall to
        // default and do nothing.
        switch (_event)
        {
            case SecretaryRemindEvent.SkillUp:
                QuicklySkipProcessor.GotoHeroSkillTrain();
                break;
            case SecretaryRemindEvent.HeroLevelUp:
                QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            case SecretaryRemindEvent.EquipUpgrade:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case SecretaryRemindEvent.RankLevelUp:
                QuicklySkipProcessor.GotoHeroRune();
                break;
            case SecretaryRemindEvent.EquipRefine:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case SecretaryRemindEvent.ExclusiveWeapon:
                QuicklySkipProcessor.GotoHeroUniqueWeapon();
                break;
            case SecretaryRemindEvent.HeroBreak:
                QuicklySkipProcessor.GotoHeroBreak();
                break;
            case SecretaryRemindEvent.PyxUpgrade:
                QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();
                break;
            case SecretaryRemindEvent.EquipStarUp:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case SecretaryRemindEvent.HeroTrain:
                QuicklySkipProcessor.GotoHeroTrain();
                break;
            case SecretaryRemindEvent.StarSoul:
                QuicklySkipProcessor.GotoStarSoul();
                break;
            case SecretaryRemindEvent.UGCCard:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, false, false);
                break;
            case SecretaryRemindEvent.MysteryStore:
                QuicklySkipProcessor.GotoMysteryStore();
                break;
            case SecretaryRemindEvent.DailyQuest:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            default:
                break;
        }
    }

    public void SetsecretaryRemindEventOver(SecretaryRemindEvent _event)
    {
        // Has an effect only if the event is still in the model's pending list; the reminder then
        // stays dismissed until the model rebuilds after a reconnect.
        model.SetsecretaryRemindOver(_event);
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
