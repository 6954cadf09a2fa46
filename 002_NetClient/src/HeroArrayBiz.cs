/*
 * Coordinates the hero formation screen on top of HeroArrayModel, which is fetched from
 * PersistentMgr on every access. It keeps the UI selection state: the chosen main slot, the vice
 * slot within it, the candidate type and the picked candidate hero. The Test* methods check an
 * operation locally and report an ArrayOperateFail code. The matching Request* method then records
 * the main hero's current fight power, stores the caller's callback in a field and hands the
 * request to the model. On a successful reply, heroPowerChangeEvent fires with the old power
 * before the stored callback runs. The constructor subscribes to the model's events and Clear must
 * remove those subscriptions; the handlers re-raise events only for the selected main slot.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Derives from CatBizBase; its reconnect and dispose overrides only delegate to the base class.
/// </summary>
public class HeroArrayBiz : CatBizBase
{
    #region 常量
    /// <summary>
    /// 最大主阵位数量
    /// </summary>
    public const int MaxMainSlotCount = 3;

    /// <summary>
    /// 最大副阵位数量
    /// </summary>
    public const int MaxViceSlotCount = 3;
    #endregion

    #region CallBack
    /// <summary>
    /// 升级阵位回调
    /// </summary>
    private Action<bool> upgradeSlotCallBack;

    /// <summary>
    /// 更换主阵位英雄回调
    /// </summary>
    private Action<bool> changeMainHeroCallBack;

    /// <summary>
    /// 更换副阵位英雄回调
    /// </summary>
    private Action<bool> changeViceHeroCallBack;
    #endregion

    #region Records
    /// <summary>
    /// 阵位英雄原战力记录
    /// </summary>
    private int mainHeroOldPowerRecord;

    /// <summary>
    /// 主阵位记录
    /// </summary>
    private int mainSlotRecord;
    #endregion

    #region Fields

    /// <summary>
    /// 候选类型
    /// </summary>
    public enum CandidateType
    {
        /// <summary>
        /// 主战
        /// </summary>
        MainHero,

        /// <summary>
        /// 副战
        /// </summary>
        ViceHero,
    }

    /// <summary>
    /// 候选英雄（两两一组）
    /// </summary>
    public List<HeroCouple> allCandidates = new List<HeroCouple>();

    /// <summary>
    /// 已到达的条件
    /// </summary>
    public List<int> reachedConditions = new List<int>();

    /// <summary>
    /// Set by RefreshDiamondReplace. It is true only when the selected vice slot is below maxLevel,
    /// its stones are short and the player's preference allows diamonds. It can also be written
    /// directly through diamondReplace.
    /// </summary>
    private bool m_DiamondReplace;
    #endregion

    #region Events
    /// <summary>
    /// 当选择主阵位
    /// </summary>
    public event Action<int> selectMainSlotEvent;

    /// <summary>
    /// 当选择副阵位
    /// </summary>
    public event Action<int> selectViceSlotEvent;

    /// <summary>
    /// 当候选项变更
    /// </summary>
    public event Action candidateChangeEvent;

    /// <summary>
    /// 当副阵位升级
    /// </summary>
    public event Action<int> viceSlotUpgradeEvent;

    /// <summary>
    /// 当副阵位更换英雄
    /// </summary>
    public event Action<int> viceSlotHeroChangeEvent;

    /// <summary>
    /// 当主阵位英雄变更
    /// </summary>
    public event Action mainSlotHeroChangeEvent;

    /// <summary>
    /// 当条件增加
    /// </summary>
    public event Action conditionUpgradeEvent;

    /// <summary>
    /// 当英雄的战力变化
    /// </summary>
    public event Action<int, int> heroPowerChangeEvent;
    #endregion

    /// <summary>
    /// 构造
    /// </summary>
    public HeroArrayBiz()
    {
        // Slots are numbered from 1, so the screen opens on main slot 1, vice slot 1.
        selectedMainSlot = 1;
        selectedViceSlot = 1;
        // A missing "ArrayLevelLimit" entry gives 0, and every level check then treats slots as
        // maxed, since any level is >= 0. With a value of 10, a slot at level 9 can still be
        // upgraded.
        maxLevel = RefGeneral.GetIntValue("ArrayLevelLimit", 0);
        // maxLevel must be set before RefreshDiamondReplace runs, because that method compares the
        // slot level against it. reachedConditions is already an empty list from its field
        // initializer, so the comparison inside the refresh has something to compare against.
        RefreshReachedConditions();
        RefreshDiamondReplace();

        // The model holds these handlers until Clear removes them, so this instance keeps
        // receiving and re-raising model events until then.
        model.mainSlotHeroChangeEvent += OnMainHeroesChange;
        model.viceSlotUpgradeEvent += OnViceSlotUpgrade;
        model.viceSlotHeroChangeEvent += OnViceSlotHeroChange;
    }

    #region Properties

    /// <summary>
    /// 阵位数据
    /// </summary>
    private HeroArrayModel model
    {
        get
        {
            // Not cached: each read of model resolves the interface again through the
            // PersistentMgr singleton.
            return Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
        }
    }

    /// <summary>
    /// 被选择的主阵位
    /// </summary>
    public int selectedMainSlot { get; private set; }

    /// <summary>
    /// 被选择的副阵位，默认数值
    /// </summary>
    public int selectedViceSlot { get; private set; }

    /// <summary>
    /// 最大等级
    /// </summary>
    public int maxLevel { get; private set; }

    /// <summary>
    /// 候选类型
    /// </summary>
    public CandidateType candidateType { get; set; }

    /// <summary>
    /// 已选择的候选英雄
    /// </summary>
    public int selectedCandidate { get; private set; }

    /// <summary>
    /// 已到达最后条件
    /// </summary>
    public bool reachedLastCondition { get; private set; }

    /// <summary>
    /// 下一个条件
    /// </summary>
    public int nextCondition { get; private set; }

    /// <summary>
    /// 新到达的条件
    /// </summary>
    public int newReachedCondition { get; private set; }

    /// <summary>
    /// 钻石替代偏好设置
    /// </summary>
    public bool dismondReplacePreference
    {
        get
        {
            return model.dismondReplacePreference;
        }
        set
        {
            // Stores the preference in the model, then recomputes diamondReplace so the current
            // slot reflects the new choice immediately.
            model.dismondReplacePreference = value;
            RefreshDiamondReplace();
        }
    }

    /// <summary>
    /// 是否可以钻石替代
    /// </summary>
    public bool diamondReplace
    {
        get 
        {
            return m_DiamondReplace; 
        }
        set 
        {
            // A value written here lasts only until the next RefreshDiamondReplace, which happens
            // on every slot selection, upgrade event or preference change.
            m_DiamondReplace = value; 
        }
    }
    #endregion

    #region Methods

    #region Private
    /// <summary>
    /// 已阵位中的数据
    /// </summary>
    /// <returns></returns>
    private List<int> GetAlreadyInSlotHeroes()
    {
        // Collects every hero id placed anywhere in the formation, as main or vice, across all
        // main slots. Ids of 0 (empty positions) are skipped and duplicates are kept.
        List<int> alreadyList = new List<int>();

        List<int> mainSlots = model.GetAllArray();
        for (int i = 0; i < mainSlots.Count; i++)
        {
            HeroArray heroArray = new HeroArray();
            // The instance created above is replaced by the out argument; the body runs only for
            // slots the model actually holds.
            if (model.TryGetHeroArray(mainSlots[i], out heroArray))
            {
                if (heroArray.main > 0)
                {
                    alreadyList.Add(heroArray.main);
                }

                List<int> viceSlots = heroArray.GetSlots();
                for (int j = 0; j < viceSlots.Count; j++)
                {
                    int heroId = 0;
                    // The return value is ignored; the > 0 check below is what filters out empty
                    // vice positions.
                    heroArray.TryGetVice(viceSlots[j], out heroId);
                    if (heroId > 0)
                    {
                        alreadyList.Add(heroId);
                    }
                }
            }
        }
        return alreadyList;
    }

    /// <summary>
    /// 当副阵位升级
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    private void OnViceSlotUpgrade(int _mainSlot, int _viceSlot)
    {
        // Keeps the previous list reference so the refreshed list can be compared against it.
        List<int> oldReached = reachedConditions;
        RefreshReachedConditions();

        // Recomputed from scratch, so a vice-slot upgrade that reaches nothing new leaves
        // newReachedCondition at 0. If old is [5] and new is [5, 10], the first entry missing from
        // the old list, 10, is picked.
        newReachedCondition = 0;
        if (oldReached.Count != reachedConditions.Count)
        {
            for (int i = 0; i < reachedConditions.Count; i++)
            {
                int c = reachedConditions[i];
                if (!oldReached.Contains(c))
                {
                    newReachedCondition = c;
                    break;
                }
            }
        } 

        // Fires on every vice-slot upgrade, including ones that reach no new condition, so
        // listeners read newReachedCondition to tell the cases apart.
        if (conditionUpgradeEvent != null)
        {
            conditionUpgradeEvent();
        }

        // Upgrades in other main slots are not forwarded. For the selected main slot, the diamond
        // flag is recomputed first because the slot level and stone cost may have changed, so
        // listeners see the updated flag.
        if (selectedMainSlot == _mainSlot)
        {
            RefreshDiamondReplace();

            if (viceSlotUpgradeEvent != null)
            {
                viceSlotUpgradeEvent(_viceSlot);
            }
        }
    }

    /// <summary>
    /// 当副阵位替换英雄
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    private void OnViceSlotHeroChange(int _mainSlot, int _viceSlot)
    {
        // Hero changes in main slots other than the selected one are dropped here.
        if (selectedMainSlot == _mainSlot)
        {
            if (viceSlotHeroChangeEvent != null)
            {
                viceSlotHeroChangeEvent(_viceSlot);
            }
        }
    }

    /// <summary>
    /// 当主阵位英雄改变
    /// </summary>
    private void OnMainHeroesChange()
    {
        // Forwarded without filtering by slot, unlike the vice-slot handlers.
        if (mainSlotHeroChangeEvent != null)
        {
            mainSlotHeroChangeEvent();
        }
    }

    /// <summary>
    /// 刷新已达到的条件
    /// </summary>
    private void RefreshReachedConditions()
    {
        List<int> old = reachedConditions ;
        // The list now comes from the model. The old list is used only to find the first newly
        // reached entry, which becomes newReachedCondition.
        reachedConditions = model.CountReachedSlotLevelCondition();
        if (old.Count != reachedConditions.Count)
        {
            for (int i = 0; i < reachedConditions.Count; i++)
            {
                int c = reachedConditions[i];
                if (!old.Contains(c))
                {
                    newReachedCondition = c;
                    break;
                }
            }
        }

        // Configured conditions in order. The code below treats the last reached entry as the
        // player's position in this list.
        List<int> condS  = RefHeroArrayResTrain.GetAllHeroArrayResTrain();
        if (reachedConditions.Count > 0)
        {
            // With a configured list of [5, 10, 20], a reached list ending in 20 sets
            // reachedLastCondition.
            reachedLastCondition = reachedConditions[reachedConditions.Count - 1] == condS[condS.Count - 1];
        }
        else
        {
            reachedLastCondition = false;
        }
        
        // Next target is the configured entry after the last reached one. Reached [5, 10] gives
        // 20, and reached [] gives condS[0] = 5. If the last reached value is absent from condS,
        // IndexOf returns -1 and condS[0] is used.
        if (!reachedLastCondition)
        {
            if (reachedConditions.Count > 0)
            {
                int index = condS.IndexOf(reachedConditions[reachedConditions.Count - 1]);
                nextCondition = condS[index + 1];
            }
            else
            {
                nextCondition = condS[0];
            }
        }
        else
        {
            // 0 means there is no further condition to reach.
            nextCondition = 0;
        }
    }
    #endregion

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {
        // Dropping the stored callbacks means a reply that arrives later only runs the internal
        // handlers, which skip null callbacks.
        upgradeSlotCallBack = null;
        changeMainHeroCallBack = null;
        changeViceHeroCallBack = null;

        // Undoes the constructor's subscriptions; without this the model keeps this instance alive
        // and it keeps raising events.
        model.mainSlotHeroChangeEvent -= OnMainHeroesChange;
        model.viceSlotUpgradeEvent -= OnViceSlotUpgrade;
        model.viceSlotHeroChangeEvent -= OnViceSlotHeroChange;

    }

    /// <summary>
    /// 计算钻石替代需要个数
    /// </summary>
    /// <param name="_count">石头数量</param>
    /// <returns></returns>
    public int CalculateDiamondReplaceNeed(int _count)
    {
        int need = 0;

        // Zero or negative shortfalls cost nothing. With 3 missing stones and an "ArrayStonePrice"
        // of 20 the result is 60; a missing config entry makes every cost 0.
        if (_count > 0)
        {
            need = _count * RefGeneral.GetIntValue("ArrayStonePrice", 0);
        }
        else
            need = 0;

        return need;
    }

    /// <summary>
    /// 选择阵位
    /// </summary>
    public void SelectMainHeroSlot(int _slot)
    {
        // Changing the main slot always resets the vice selection to position 1.
        selectedMainSlot = _slot;
        selectedViceSlot = 1;//默认

        if (selectMainSlotEvent != null)
        {
            selectMainSlotEvent(selectedMainSlot);
        }
        
        // Recomputed between the two events, so selectViceSlotEvent listeners see diamondReplace
        // for the new main slot and vice slot 1.
        RefreshDiamondReplace();
        if (selectViceSlotEvent != null)
        {
            selectViceSlotEvent(selectedViceSlot);
        }
    }

    /// <summary>
    /// 选择副阵位（包含主阵位）
    /// </summary>
    /// <param name="_slot"></param>
    public void SelectViceSlot(int _slot)
    {
        // Only the vice position changes; the main slot selection is kept.
        selectedViceSlot = _slot;
        RefreshDiamondReplace();

        if (selectViceSlotEvent != null)
        {
            selectViceSlotEvent (selectedViceSlot);
        }
    }


    /// <summary>
    /// 根据阵位id获取主战英雄
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <returns>返回0表示没有</returns>
    public int GetMainHeroId(int _mainSlot)
    {
        int id = 0;
        HeroArray array = new HeroArray();
        // Stays 0 when the model has no array for this slot; otherwise the stored main id is
        // returned, which is 0 for an empty slot.
        if (model.TryGetHeroArray(_mainSlot, out array))
        {
            id = array.main;
        }

        return id;
    }

    /// <summary>
    /// 根据阵位id获取副战英雄
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    /// <returns>返回0表示没有</returns>
    public int GetViceHeroId(int _mainSlot, int _viceSlot)
    {
        int id = 0;
        HeroArray array = new HeroArray();
        if (model.TryGetHeroArray(_mainSlot, out array))
        {
            // id stays 0 only when the main slot is missing; otherwise the value TryGetVice writes
            // is returned.
            array.TryGetVice(_viceSlot, out id);
        }

        return id;
    }

    /// <summary>
    /// 获取副战阵位等级
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    /// <returns></returns>
    public int GetViceSlotLevel(int _mainSlot, int _viceSlot)
    {
        int level = 0;
        HeroArray array = new HeroArray();
        if (model.TryGetHeroArray(_mainSlot, out array))
        {
            // Level 0 is returned when the main slot is missing, and 0 is also what unupgraded
            // slots report elsewhere in this class.
            array.TryGetSlotLevel(_viceSlot, out level);
        }

        return level;
    }

    /// <summary>
    /// 获取转化比率 （单位百分比）
    /// </summary>
    /// <param name="_mainSlot">主阵位</param>
    /// <param name="_viceSlot">副阵位</param>
    /// <returns></returns>
    public float GetConversionRatio(int _mainSlot, int _viceSlot)
    {
        int viceSlotLevel = GetViceSlotLevel(_mainSlot, _viceSlot);
        RefHeroArray arrayRef = RefHeroArray.GetRefData(_mainSlot, _viceSlot, viceSlotLevel);
        // attTransform is a percentage: a row value of 30 gives a ratio of 0.3. The row is looked
        // up for the slot's current level, including level 0.
        return arrayRef.attTransform * 0.01f;
    }

    /// <summary>
    /// 获取已激活的候选英雄，排序后两两一组
    /// </summary>
    private List<HeroCouple> GetAllCandidates(CandidateType _candidateType)
    {
        List<HeroCouple> function = new List<HeroCouple>();
        HeroCouple couple = new HeroCouple();
        int index = 0;

        //已选
        List<int> excludeList = new List<int>();
        switch (candidateType)
        {
            case CandidateType.MainHero:
                int mainHeroId = GetMainHeroId(selectedMainSlot);
                if (mainHeroId > 0)
                {
                    excludeList.Remove(mainHeroId);
                }
                break;

            case CandidateType.ViceHero:
                int viceHeroId = GetViceHeroId(selectedMainSlot, selectedViceSlot);
                if (viceHeroId > 0)
                {
                    excludeList.Remove(viceHeroId);
                }
                break;
        }
        List<int> allCandidates = new List<int>();
        // Only heroes from GeneralDefine.HeroList that HeroBiz reports as activated become
        // candidates.
        for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
        {
            int id = GeneralDefine.HeroList[i];
            if (HeroModule.BizHero.IsHeroActived(id))
            {
                allCandidates.Add(id);
            }
        }
        // Sorted before pairing, so heroes outside the formation fill the first couples.
        SortCandidates(ref allCandidates);
        for (int i = 0; i < allCandidates.Count; i++)
        {
            int heroId = allCandidates[i];
            if (!excludeList.Contains(heroId))
            {
                // Every kept hero advances index 1, 2, 1, 2… The first of each pair starts a new
                // couple added to the list with x set. The second is assigned to y of that couple
                // variable. Five candidates produce three couples, the last with only x assigned.
                index++;
                if (index == 1)
                {
                    couple = new HeroCouple();
                    couple.x = heroId;
                    function.Add(couple);
                }
                else if (index == 2)
                {
                    index = 0;
                    couple.y = heroId;
                }
            }
        }

        return function;
    }

    /// <summary>
    /// 重置选择
    /// </summary>
    public void ResetCandidate()
    {
        // Rebuilds the candidate list for the current candidateType and preselects the hero who
        // currently occupies the targeted position.
        allCandidates = GetAllCandidates(candidateType);

        //获取已选择对象
        switch (candidateType)
        {
            case CandidateType.MainHero:
                int mainHeroId = GetMainHeroId(selectedMainSlot);
                selectedCandidate = mainHeroId;
                break;
            case CandidateType.ViceHero:
                int viceHeroId = GetViceHeroId(selectedMainSlot, selectedViceSlot);
                selectedCandidate = viceHeroId;
                break;
        }

        //如果没有选择，默认选择第一个候选对象
        if (selectedCandidate == 0 && allCandidates.Count > 0)
        {
            selectedCandidate = allCandidates[0].x;
        }
    }

    /// <summary>
    /// 是否英雄已被选择
    /// </summary>
    /// <param name="_heroId"></param>
    /// <returns></returns>
    public bool IsCandidateSelected(int _heroId)
    {
        return selectedCandidate == _heroId;
    }

    /// <summary>
    /// 选择候选对象
    /// </summary>
    /// <param name="_heroId"></param>
    public void SelectCandidate(int _heroId)
    {
        //新的英雄
        if (selectedCandidate != _heroId)
        {
            selectedCandidate = _heroId;
            if (candidateChangeEvent != null)
            {
                candidateChangeEvent();
            }
        }
    }

    /// <summary>
    /// 移除英雄
    /// </summary>
    /// <param name="_heroId"></param>
    public void RemvoeCandidate(int _heroId)
    {
        // Only clears the selection when that hero is the one selected. 0 means nothing is
        // selected, which both TestChange methods reject.
        if (selectedCandidate == _heroId)
        {
            selectedCandidate = 0;
            if (candidateChangeEvent != null)
            {
                candidateChangeEvent();
            }
        }
    }

    /// <summary>
    /// 获取候选栏格子数量
    /// </summary>
    /// <returns></returns>
    public int GetCandidatesMaxCount()
    {
        int count = 0;
        // Both candidate types allow exactly one hero in the candidate bar; any other value would
        // give 0.
        switch (candidateType)
        {
            case CandidateType.MainHero:
                {
                    count = 1;
                }
                break;

            case CandidateType.ViceHero:
                {
                    count = 1;
                }
                break;

        }
        return count;
    }

    /// <summary>
    /// 计算阵位属性
    /// </summary>
    /// <returns></returns>
    public HeroArrayProperty[] CalculateSlotPropertys(int _mainSlot, int _viceSlot)
    {
        // The result always has five entries in the order MaxHp, PhysAtk, PhysDef, MagicAtk,
        // MagicDef, and CalculateAllSlotPropertys sums them position by position.
        var funReturn = new HeroArrayProperty[5];

        //防止数据出错
        int viceId = GetViceHeroId(_mainSlot, _viceSlot);
        if (viceId > 0)
        {
            float ratio = GetConversionRatio(_mainSlot, _viceSlot);

            //英雄本身的属性	
            int heroOriginHp = HeroModule.BizHero.GetProperty(viceId, ActorPropertyType.MaxHp)
                                                - HeroModule.BizHero.GetHeroArrayProperty(viceId, ActorPropertyType.MaxHp);
            int heroOriginPhysAtk = HeroModule.BizHero.GetProperty(viceId, ActorPropertyType.PhysAtk)
                                                    - HeroModule.BizHero.GetHeroArrayProperty(viceId, ActorPropertyType.PhysAtk);
            int heroOriginPhysDef = HeroModule.BizHero.GetProperty(viceId, ActorPropertyType.PhysDef)
                                                    - HeroModule.BizHero.GetHeroArrayProperty(viceId, ActorPropertyType.PhysDef);
            int heroOriginMagicatk = HeroModule.BizHero.GetProperty(viceId, ActorPropertyType.MagicAtk)
                                                    - HeroModule.BizHero.GetHeroArrayProperty(viceId, ActorPropertyType.MagicAtk);
            int heroOriginMagicDef = HeroModule.BizHero.GetProperty(viceId, ActorPropertyType.MagicDef)
                                                    - HeroModule.BizHero.GetHeroArrayProperty(viceId, ActorPropertyType.MagicDef);

            // The int cast truncates toward zero. A MaxHp of 1200 with 200 from the formation and
            // a ratio of 0.3 gives (1200 - 200) * 0.3 = 300.
            funReturn[0] = new HeroArrayProperty(ActorPropertyType.MaxHp, (int)(heroOriginHp * ratio));
            funReturn[1] = new HeroArrayProperty(ActorPropertyType.PhysAtk, (int)(heroOriginPhysAtk * ratio));
            funReturn[2] = new HeroArrayProperty(ActorPropertyType.PhysDef, (int)(heroOriginPhysDef * ratio));
            funReturn[3] = new HeroArrayProperty(ActorPropertyType.MagicAtk, (int)(heroOriginMagicatk * ratio));
            funReturn[4] = new HeroArrayProperty(ActorPropertyType.MagicDef, (int)(heroOriginMagicDef * ratio));
        }
        else
        {
            funReturn[0] = new HeroArrayProperty(ActorPropertyType.MaxHp, 0);
            funReturn[1] = new HeroArrayProperty(ActorPropertyType.PhysAtk, 0);
            funReturn[2] = new HeroArrayProperty(ActorPropertyType.PhysDef, 0);
            funReturn[3] = new HeroArrayProperty(ActorPropertyType.MagicAtk, 0);
            funReturn[4] = new HeroArrayProperty(ActorPropertyType.MagicDef, 0);
        }

        return funReturn;
    }

    /// <summary>
    /// 计算阵位的增加的属性之和
    /// </summary>
    /// <param name="_mainSlot">主阵位Id</param>
    /// <returns></returns>
    public HeroArrayProperty[] CalculateAllSlotPropertys(int _mainSlot)
    {
        // Sums the five converted stats of a main slot's vice positions. It returns typed zero
        // entries when the slot is missing or has no main hero.
        var ret = new HeroArrayProperty[5];

        HeroArray heroArray = new HeroArray();
        if (model.TryGetHeroArray(_mainSlot, out heroArray))
        {
            if (heroArray.main != 0)
            {
                // Vice positions 1 to 3 match MaxViceSlotCount; empty positions add zeros because
                // CalculateSlotPropertys returns zero entries for them.
                HeroArrayProperty[] slot1 = CalculateSlotPropertys(_mainSlot, 1);
                HeroArrayProperty[] slot2 = CalculateSlotPropertys(_mainSlot, 2);
                HeroArrayProperty[] slot3 = CalculateSlotPropertys(_mainSlot, 3);

                // Relies on HeroArrayProperty's + operator to combine entries of the same type.
                ret[0] = slot1[0] + slot2[0] + slot3[0];
                ret[1] = slot1[1] + slot2[1] + slot3[1];
                ret[2] = slot1[2] + slot2[2] + slot3[2];
                ret[3] = slot1[3] + slot2[3] + slot3[3];
                ret[4] = slot1[4] + slot2[4] + slot3[4];
            }
            else
            {
                ret[0].type = ActorPropertyType.MaxHp;
                ret[1].type = ActorPropertyType.PhysAtk;
                ret[2].type = ActorPropertyType.PhysDef;
                ret[3].type = ActorPropertyType.MagicAtk;
                ret[4].type = ActorPropertyType.MagicDef;

                ret[0].value = 0;
                ret[1].value = 0;
                ret[2].value = 0;
                ret[3].value = 0;
                ret[4].value = 0;
            }
        }
        else
        {
            ret[0].type = ActorPropertyType.MaxHp;
            ret[1].type = ActorPropertyType.PhysAtk;
            ret[2].type = ActorPropertyType.PhysDef;
            ret[3].type = ActorPropertyType.MagicAtk;
            ret[4].type = ActorPropertyType.MagicDef;

            ret[0].value = 0;
            ret[1].value = 0;
            ret[2].value = 0;
            ret[3].value = 0;
            ret[4].value = 0;
        }

        
        return ret;
    }

    /// <summary>
    /// 测试升级副战阵位
    /// </summary>
    /// <returns></returns>
    public bool TestUpgradeViceSlot(int _mainSlot, int _viceSlot, out int _error)
    {
        //阵位已解锁
        bool unLock =  IsViceSlotUnLock(_mainSlot, _viceSlot);
        // Checks stop at the first failure, in this order: unlocked, below maxLevel, team level,
        // stones, diamonds. _error then holds that failure's ArrayOperateFail code.
        if (!unLock)
        {
            _error = (int)ArrayOperateFail.NotUnLock;
            return false;
        }

        //还有可升级性
        int viceSlotLevel = GetViceSlotLevel(_mainSlot, _viceSlot);
        if (viceSlotLevel >= maxLevel)
        {
            _error = (int)ArrayOperateFail.LevelUpDone;
            return false;
        }

        //等级足够
        RefHeroArray arrayRef = RefHeroArray.GetRefData(selectedMainSlot, selectedViceSlot, viceSlotLevel + 1);
        int needTeamLevel = arrayRef.playerLevel;
        int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;

        if (teamLevel < needTeamLevel)
        {
            _error = (int)ArrayOperateFail.LevelNotEnough;
            return false;
        }

        //花费足够
        RefHeroArray nowRef = RefHeroArray.GetRefData(selectedMainSlot, selectedViceSlot, viceSlotLevel);
        int needStoneCount = nowRef.itemNum;
        int stoneCount = Singleton<ItemManager>.Instance.GetItemNum(nowRef.itemID);

        // With diamond replacement on, a stone shortage is not a failure; it is priced in diamonds
        // below instead.
        if (stoneCount < needStoneCount && diamondReplace == false)
        {
            _error = (int)ArrayOperateFail.StoneNoEnough;
            return false;
        }

        if (diamondReplace)
        {
            int diamondCount = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
            // Needing 10 stones while holding 4 charges 6 stones' worth of diamonds. Holding 12
            // gives a negative shortfall, costs 0 and passes.
            int needDiamond = CalculateDiamondReplaceNeed(needStoneCount - stoneCount);
            if (diamondCount < needDiamond)
            {
                _error = (int)ArrayOperateFail.DiamondNotEnough;
                return false;
            }
        }

        _error = (int)ArrayOperateFail.None;
        return true;
    }

    /// <summary>
    /// 请求升级副战阵位
    /// </summary>
    public void RequestUpgradeViceSlot(int _mainSlot, int _viceSlot, Action<bool> _callBack)
    {
        // Recorded before the request so the reply handler can report the power change.
        RecordMainHeroPower(selectedMainSlot);

        upgradeSlotCallBack = _callBack;
        // Only one upgrade callback is held; a second request before the reply overwrites
        // upgradeSlotCallBack.
        model.RequestUpgradeSlot(_mainSlot, _viceSlot, UpgradeViceSlotCallBack);
    }

    /// <summary>
    /// 请求升级阵位回调
    /// </summary>
    /// <param name="_ok"></param>
    private void UpgradeViceSlotCallBack(bool _ok)
    {
        if (_ok)
        {
            // On success the power-change event fires before the caller's callback runs; on
            // failure only the callback runs.
            ShowMainPowerUp(mainSlotRecord, mainHeroOldPowerRecord);
        }

        if (upgradeSlotCallBack != null)
        {
            upgradeSlotCallBack(_ok);
        }
    }


    /// <summary>
    /// 测试改变主战英雄
    /// </summary>
    /// <returns></returns>
    public bool TestChangeMainHero(out int _error)
    {
        int oldCandidate = GetMainHeroId(selectedMainSlot);

        // An occupied main slot cannot be cleared, so an empty selection there is reported as
        // CannotEmpty rather than NoCandidateSelect.
        if (oldCandidate > 0 && selectedCandidate == 0)
        {
            _error = (int)ArrayOperateFail.CannotEmpty;
            return false;
        }

        if (selectedCandidate == 0)
        {
            _error = (int)ArrayOperateFail.NoCandidateSelect;
            return false;
        }

        // Checked before IsHeroOnArray, because the slot's current hero is also on the formation
        // and would otherwise be reported as already placed.
        bool same = oldCandidate == selectedCandidate;
        if (same)
        {
            _error = (int)ArrayOperateFail.SameCandidate;
            return false;
        }

        bool heroInSlot = IsHeroOnArray(selectedCandidate);
        if (heroInSlot)
        {
            _error = (int)ArrayOperateFail.HeroIsSlot;
            return false;
        }


        _error = (int)ArrayOperateFail.None;
        return true;
    }

    /// <summary>
    /// 请求改变主战英雄
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestChangeMainHero(Action<bool> _callBack)
    {
        // Uses the selection state, so ResetCandidate or SelectCandidate and TestChangeMainHero
        // are expected to run first.
        RecordMainHeroPower(selectedMainSlot);//记录原来英雄

        changeMainHeroCallBack = _callBack;
        model.RequestChangeMainHero(selectedMainSlot, selectedCandidate, ChangeMainHeroesCallBack);
    }

    /// <summary>
    /// 更换主战英雄回调
    /// </summary>
    /// <param name="_ok"></param>
    private void ChangeMainHeroesCallBack(bool _ok)
    {
        if (_ok)
        {
            ShowMainPowerUp(mainSlotRecord, mainHeroOldPowerRecord);
        }

        if (changeMainHeroCallBack != null)
        {
            changeMainHeroCallBack(_ok);
        }
    }

    /// <summary>
    /// 测试更换副战英雄
    /// </summary>
    /// <returns></returns>
    public bool TestChangeViceHero(out int _error)
    {
        // Follows the same check sequence as TestChangeMainHero, but reads the occupant directly
        // from the selected vice position. Each failure sets its own ArrayOperateFail code.
        int oldCandidate = 0;
        HeroArray heroArray = new HeroArray();
        if (model.TryGetHeroArray(selectedMainSlot,out heroArray))
        {
            heroArray.TryGetVice(selectedViceSlot, out oldCandidate);
        }

        if (oldCandidate > 0 && selectedCandidate == 0)
        {
            _error = (int)ArrayOperateFail.CannotEmpty;

            return false;
        }

        if (selectedCandidate == 0)
        {
            _error = (int)ArrayOperateFail.NoCandidateSelect;
            return false;
        }

        if (oldCandidate == selectedCandidate)
        {
            _error = (int)ArrayOperateFail.HeroIsSlot;
            return false;
        }

        bool heroInSlot = IsHeroOnArray(selectedCandidate);
        if (heroInSlot)
        {
            _error = (int)ArrayOperateFail.SameCandidate;
            return false;
        }

        _error = (int)ArrayOperateFail.None;
        return true;
    }

    /// <summary>
    /// 请求更换副战英雄
    /// </summary>
    public void RequestChangeViceHero(Action<bool> _callBack)
    {
        RecordMainHeroPower(selectedMainSlot);//记录原来英雄

        changeViceHeroCallBack = _callBack;
        // Sends the currently selected main slot, vice slot and candidate; the overload below
        // takes them explicitly.
        model.RequestChangeViceHero(selectedMainSlot, selectedViceSlot, selectedCandidate, ChangeViceHeroCallBack);
    }

    /// <summary>
    /// 请求更换副战英雄
    /// </summary>
    public void RequestChangeViceHero(int _mainSlot, int _viceSlot, int _heroId , Action<bool> _callBack)
    {
        RecordMainHeroPower(selectedMainSlot);//记录原来英雄

        changeViceHeroCallBack = _callBack;
        model.RequestChangeViceHero(_mainSlot, _viceSlot, _heroId, ChangeViceHeroCallBack);
    }

    /// <summary>
    /// 改变副战英雄回调
    /// </summary>
    /// <param name="_ok"></param>
    private void ChangeViceHeroCallBack(bool _ok)
    {
        if (_ok)
        {
            // After a vice change the main slot's hero is usually the same, so the event carries
            // that hero's id with the power recorded before the change.
            ShowMainPowerUp(mainSlotRecord, mainHeroOldPowerRecord);
        }

        if (changeViceHeroCallBack != null)
        {
            changeViceHeroCallBack(_ok);
        }
    }

    /// <summary>
    /// 测试副阵位是否解锁
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    /// <returns></returns>
    public static bool IsViceSlotUnLock(int _mainSlot, int _viceSlot)
    {
        bool unLock = false;
        try
        {
            // Unlocked means the team level is at least the playerLevel of the slot's level-1 row.
            // An exception is logged and reported as locked.
            int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
            int neeLevel = GetViceSlotUnLockLevel(_mainSlot, _viceSlot);
            unLock = teamLevel >= neeLevel;
        }
        catch (Exception exception)
        {
            CatDebugger.Log(exception);
        }
        return unLock;
    }

    /// <summary>
    /// 获取副阵位解锁等级
    /// </summary>
    /// <param name="_mainSlot"></param>
    /// <param name="_viceSlot"></param>
    /// <returns></returns>
    public static int GetViceSlotUnLockLevel(int _mainSlot, int _viceSlot)
    {
        int level = 0;
        try
        {
            // Level 1 holds the unlock requirement. When the lookup throws, the error is logged
            // and 0 is returned.
            RefHeroArray arrayRef = RefHeroArray.GetRefData(_mainSlot, _viceSlot,1);
            level = arrayRef.playerLevel;
        }
        catch (Exception exeception)
        {
            CatDebugger.Log(exeception);
        }
        return level;
    }

    /// <summary>
    /// 获取副阵位解锁数量
    /// </summary>
    /// <returns></returns>
    public int GetViceSlotUnLockNum()
    {
        int unlockedCount = 0;
        // Scans all 3 × 3 positions, converting 0-based loop indices to 1-based slot ids. A
        // position counts when its level is above 0, so the result ranges from 0 to 9.
        for (int i = 0; i < MaxMainSlotCount; i++)
        {
            for (int j = 0; j < MaxViceSlotCount; j++)
            {
                if (GetViceSlotLevel(i + 1, j + 1) > 0)
                {
                    unlockedCount++;
                }
            }
        }
        return unlockedCount;
    }

    /// <summary>
    /// 是否已在阵位中
    /// </summary>
    /// <param name="_heroId"></param>
    /// <returns></returns>
    public bool IsHeroOnArray(int _heroId)
    {
        bool exist = false;

        // The vice check runs only when the hero is not a main hero.
        if (IsMainHero(_heroId))
        {
            exist = true;
        }

        if (!exist)
        {
            if (IsViceHero(_heroId))
            {
                exist = true;
            }
        }
        return exist;

    }

    /// <summary>
    /// 两个英雄列表是否相同
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private bool IsHeroListEqual(List<int> a, List<int> b)
    {
        // Compares as sets of equal length, so [1, 1, 2] and [1, 2, 2] count as equal.
        bool equal = true;
        if (a.Count != b.Count)
        {
            equal = false;
        }
        else
        {
            for (int i = 0; i < b.Count; i++)
            {
                if (!a.Contains(b[i]))
                {
                    equal = false;
                    break;
                }
            }
        }
        return equal;
    }

    /// <summary>
    /// 刷新是否可以钻石替代
    /// </summary>
    private void RefreshDiamondReplace()
    {
        int slotLevel = GetViceSlotLevel (selectedMainSlot,selectedViceSlot);
        // At or above maxLevel no further upgrade is priced, so diamonds are never offered.
        if (slotLevel < maxLevel)
        {
            RefHeroArray arrayRef = RefHeroArray.GetRefData(selectedMainSlot, selectedViceSlot, slotLevel);
            int needStoneCount = arrayRef.itemNum;
            int stoneCount = Singleton<ItemManager>.Instance.GetItemNum(arrayRef.itemID);
            // The current level's row gives the next upgrade's cost. Needing 10 stones with 4 held
            // and the preference on gives true; holding 12 gives false.
            diamondReplace =  stoneCount < needStoneCount && dismondReplacePreference;
        }
        else
        {
            diamondReplace = false;
        }

    }

    /// <summary>
    /// 记录原来英雄的信息
    /// </summary>
    /// <param name="_slot"></param>
    private void RecordMainHeroPower(int _slot)
    {
        // The slot is kept alongside the power so the reply handler reports on the same slot even
        // if the selection changes meanwhile.
        mainSlotRecord = _slot;

        int mainHero = GetMainHeroId(_slot);
        if (mainHero > 0)
        {
            HeroModule.BoHeroInfoStruct heroInfo = HeroModule.BizHero.GetBoHeroData(mainHero);
            // fightPower is read from HeroBiz at request time; an empty main slot records 0.
            mainHeroOldPowerRecord = heroInfo.fightPower;
        }
        else
        {
            mainHeroOldPowerRecord = 0;
        }
    }

    /// <summary>
    /// 展示战力上升
    /// </summary>
    /// <param name="_slot"></param>
    /// <param name="_oldPower"></param>
    private void ShowMainPowerUp(int _slot, int _oldPower)
    {
        // The id is read after the change. After swapping main heroes, listeners receive the new
        // hero's id together with the old hero's power, for example (new id, 5000) when the
        // replaced hero had 5000.
        int mainHeroId = GetMainHeroId(_slot);
        if (heroPowerChangeEvent != null)
        {
            heroPowerChangeEvent(mainHeroId, _oldPower);
        }
    }

    /// <summary>
    /// 是否是主英雄
    /// </summary>
    /// <param name="_heroId"></param>
    /// <returns></returns>
    public bool IsMainHero(int _heroId)
    {
        return model.IsMainHero(_heroId);
    }

    /// <summary>
    /// 是否是副英雄
    /// </summary>
    /// <param name="_heroId"></param>
    /// <returns></returns>
    public bool IsViceHero(int _heroId)
    {
        return model.IsViceHero(_heroId);
    }

    /// <summary>
    /// 对候选列表进行排序
    /// </summary>
    /// <param name="_candidates"></param>
    public void SortCandidates(ref List<int> _candidates)
    {
        // Order: heroes in no formation come first, then heroes that are only support heroes, then
        // main heroes; within a group, higher fightPower first. Heroes with equal power compare
        // as equal and may end up in either order.
        _candidates.Sort(
            (int a, int b) =>
            {
                bool am = IsMainHero(a);
                bool bm = IsMainHero(b);

                if (!am && bm)
                {
                    return -1;
                }

                if (am && !bm)
                {
                    return 1;
                }

                bool av = IsViceHero(a);
                bool bv = IsViceHero(b);

                if (!av && bv)
                {
                    return -1;
                }

                if (av && !bv)
                {
                    return 1;
                }

                // fightPower is fetched from HeroBiz on every comparison that gets this far, so
                // sort cost grows with the number of comparisons.
                HeroModule.BoHeroInfoStruct aBoHeroInfo = HeroModule.BizHero.GetBoHeroData(a);
                HeroModule.BoHeroInfoStruct bBoHeroInfo = HeroModule.BizHero.GetBoHeroData(b);
                if (aBoHeroInfo.fightPower > bBoHeroInfo.fightPower)
                {
                    return -1;
                }

                if (aBoHeroInfo.fightPower < bBoHeroInfo.fightPower)
                {
                    return 1;
                }

                // Equal fightPower compares as equal.
                return 0;
            }
            );
    }

    protected override void OnAfterReconnected()
    {
        // No selection state is reset on reconnect; the slots and candidate chosen before it stay
        // in place.
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        // Disposal does not unsubscribe from the model; that happens only in Clear.
        base.OnDispose();
    }
    #endregion
}
