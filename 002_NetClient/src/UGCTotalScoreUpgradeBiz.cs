/// <summary>
/// UGC总分升级业务逻辑.
/// </summary>
public class UGCTotalScoreUpgradeBiz : CatBizBase
{
	/// <summary>
	/// One row of the upgrade preview. With isPercentage set (cards) the values are scaled sums;
	/// otherwise (traps) they are raw record values.
	/// </summary>
	public struct PromoteProperty
	{
		public ActorPropertyType Type;
		public float ValueNow;
		public float ValueNext;
		public bool isPercentage;
	}
	
    //个人丛林信息
    BoUGCItem boUGCItem;

    //属性成员
    PromoteProperty[] promotePropertyArray;
    
    //事件
    System.Action<bool> uiCallBack;

    //升级类型（卡牌，陷阱）
    UGCTotalScoreType upType;

    //升级等级（状态，会随升级改变）
    int level;
    /// <summary>
    /// The initial 30 is overwritten in the constructor by the UGCTotalScoreMaxLevel setting.
    /// </summary>
    int maxLevel = 30;

    //弹窗显示信息（固定）
    string title;
    string description;
    string scoreDescription;

    //UGC评分信息
    int scoreNeed;
    /// <summary>
    /// A snapshot of the player's total score taken in the constructor; nothing in this class
    /// updates it later, so JudgeUpgradable compares against that snapshot.
    /// </summary>
    int currentScore;

    int costItemId;
    int costItemCount;


	public UGCTotalScoreUpgradeBiz(UGCTotalScoreType _upType, int _curLevel)
    {
        upType = _upType;
        level = _curLevel;
        maxLevel = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);

        // Always reads the local player's item state, whatever level was passed in.
        boUGCItem = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);

        // A type not listed here leaves the texts null and currentScore 0.
        switch (upType)
        {
            case UGCTotalScoreType.Trap:
                title = GameMessage.GetLang("UGCTrapTotalScoreUpgradeTitle");
                description = GameMessage.GetLang("UGCTrapTotalScoreUpgradeDescription");
                scoreDescription = GameMessage.GetLang("UGCTrapTotalScoreUpgradeRequire");
                currentScore = boUGCItem.mCurTrapScore.Value;

                break;
            case UGCTotalScoreType.Card:
                title = GameMessage.GetLang("UGCMonsterCardTotalScoreUpgradeTitle");
                description = GameMessage.GetLang("UGCMonsterCardTotalScoreUpgradeDescription");
                scoreDescription = GameMessage.GetLang("UGCCardTotalScoreUpgradeRequire");
                currentScore = boUGCItem.mCurCardScore.Value;

                break;
            default:
                break;
        }

        // The record for the current level supplies the score and cost checked before upgrading
        // from this level.
        RefUGCRate rud = RefUGCRate.GetRefData(upType, level);

        scoreNeed = rud.PointNeed;

        costItemId = rud.CostId;
        costItemCount = rud.CostNum;
    }

    #region 对外接口

    public UGCTotalScoreType UpType { get { return upType; } }

    public int Level { get { return level; } }

    public string Title { get { return title; } }

    public string Description { get { return description; } }

    public string ScoreDescription { get { return scoreDescription; } }

    public int ScoreNeed { get { return scoreNeed; } }

    public int CurrentScore { get { return currentScore; } }

    public int CostItemId { get { return costItemId; } }

    public int CostItemCount { get { return costItemCount; } }

    /// <summary>
    /// 产生当前属性列表（如果满级，则返回满级时的属性）
    /// </summary>
    /// <returns></returns>
    public PromoteProperty[] QueryPropertyUpInfo()
    {
        PromoteProperty[] retPtyArray = null;

        RefUGCRate refTarget = null;
        RefUGCRate refNext = null;
        RefUGCRate[] refLessTargets = null;

        // Below 1, the preview shows 0 as now and the next record's values. At the cap, it shows
        // the current values and int.MaxValue as next. Otherwise it shows both.
        bool isLvMin = level < 1;                   //等级小于1时
        bool isLvMax = level >= maxLevel;           //超过maxLevel时

        switch (upType)
        {
            case UGCTotalScoreType.Trap:
                // Trap rows are absolute values taken from one record per side, five entries.
                retPtyArray = new PromoteProperty[5];

                if (isLvMin)
                {
                    refNext = RefUGCRate.GetRefData(upType, level + 1);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refNext.AttrList[i];
                        retPtyArray[i].isPercentage = false;

                        retPtyArray[i].ValueNow = 0.0f;
                        retPtyArray[i].ValueNext = refNext.TrapIncreaseValueList[i];
                    }
                }
                else if (isLvMax)
                {
                    refTarget = RefUGCRate.GetRefData(upType, level);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refTarget.AttrList[i];
                        retPtyArray[i].isPercentage = false;

                        retPtyArray[i].ValueNow = refTarget.TrapIncreaseValueList[i];
                        retPtyArray[i].ValueNext = int.MaxValue;
                    }
                }
                else
                {
                    refTarget = RefUGCRate.GetRefData(upType, level);
                    refNext = RefUGCRate.GetRefData(upType, level + 1);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refNext.AttrList[i];
                        retPtyArray[i].isPercentage = false;

                        retPtyArray[i].ValueNow = refTarget.TrapIncreaseValueList[i];
                        retPtyArray[i].ValueNext = refNext.TrapIncreaseValueList[i];
                    }
                }

                break;
            case UGCTotalScoreType.Card:
                // Card rows are cumulative. ValueNow sums CardAddValueList over every record from
                // GetRefDataLessThanLevel and scales by 0.0001, and ValueNext adds the next
                // record's entry. Example: entries of 150 and 250 give 400, so ValueNow is 0.04,
                // and a next entry of 100 makes ValueNext 0.05.
                retPtyArray = new PromoteProperty[6];

                if (isLvMin)
                {
                    refNext = RefUGCRate.GetRefData(upType, level + 1);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refNext.AttrList[i];
                        retPtyArray[i].isPercentage = true;

                        retPtyArray[i].ValueNow = 0.0f;
                        retPtyArray[i].ValueNext = refNext.CardAddValueList[i] * 0.0001f;
                    }
                }
                else if (isLvMax)
                {
                    refLessTargets = RefUGCRate.GetRefDataLessThanLevel(upType, level);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refLessTargets[0].AttrList[i];
                        retPtyArray[i].isPercentage = true;

                        int totalAddValue = 0;
                        for (int j = 0; j < refLessTargets.Length; j++)
                            totalAddValue += refLessTargets[j].CardAddValueList[i];

                        retPtyArray[i].ValueNow = totalAddValue * 0.0001f;
                        // int.MaxValue marks that no next level exists.
                        retPtyArray[i].ValueNext = int.MaxValue;
                    }
                }
                else
                {
                    refLessTargets = RefUGCRate.GetRefDataLessThanLevel(upType, level);
                    refNext = RefUGCRate.GetRefData(upType, level + 1);
                    for (int i = 0; i < retPtyArray.Length; i++)
                    {
                        retPtyArray[i].Type = refNext.AttrList[i];
                        retPtyArray[i].isPercentage = true;

                        int totalAddValue = 0;
                        for (int j = 0; j < refLessTargets.Length; j++)
                            totalAddValue += refLessTargets[j].CardAddValueList[i];

                        retPtyArray[i].ValueNow = totalAddValue * 0.0001f;
                        retPtyArray[i].ValueNext = (totalAddValue + refNext.CardAddValueList[i]) * 0.0001f;
                    }
                }

                break;
            default:
                break;
        }

        return retPtyArray;
    }

    /// <summary>
    /// 判断是否可以升级
    /// 只要需求的UGC分数，与消耗任意一样足够即可
    /// </summary>
    /// <returns></returns>
    public bool JudgeUpgradable()
    {
        // Returns true if either the score or the currency suffices. Example: a score of 80
        // against 100 needed still passes with 500 currency against a cost of 300.
        bool isUpgradable = false;

        if (currentScore >= scoreNeed)
        {
            isUpgradable = true;
        }
        else
        {
            // The currency is read from CurrencyMgr by the cost item's ItemType.
            RefUniformItem refItem = RefUniformItem.GetRefdata(costItemId);

            int currency = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(refItem.ItemType);

            if (currency >= costItemCount)
            {
                isUpgradable = true;
            }
            else
            {
                isUpgradable = false;
            }
        }

        return isUpgradable;
    }

    /// <summary>
    /// 判断等级是否达到最高值(如果不传入，则判断当前等级)
    /// </summary>
    /// <param name="_level"></param>
    /// <returns></returns>
    public bool JudgeIsMaxLevel(int _level = -1)
    {
        // -1 is the sentinel for checking the current level.
        if (_level != -1)
            return _level >= maxLevel;

        return level >= maxLevel;
    }

    /// <summary>
    /// 发送升级请求
    /// </summary>
    /// <param name="_uiCallBack"></param>
    public void RequestUpgrade(System.Action<bool> _uiCallBack)
    {
        // For an unhandled type nothing is sent and this callback is never called.
        uiCallBack = _uiCallBack;

        switch (upType)
        {
            case UGCTotalScoreType.Card:
                boUGCItem.UpgradeCardScore(UpgradeCallBack);

                break;

            case UGCTotalScoreType.Trap:
                boUGCItem.UpgradeTrapScore(UpgradeCallBack);

                break;
            default:
                break;
        }
    }

    #endregion

    #region 内部接口

    /// <summary>
    /// 升级请求的回调
    /// </summary>
    /// <param name="_isSuccess"></param>
    void UpgradeCallBack(bool _isSuccess)
    {
        if (_isSuccess)
        {
            // The local level advances by one, clamped to maxLevel, instead of reading the
            // server's level. Example: 29 with a cap of 30 becomes 30, and the requirements are
            // then not refreshed, so ScoreNeed and the cost keep their level 29 values.
            level = UnityEngine.Mathf.Clamp(level + 1, 0, maxLevel);
            if (!JudgeIsMaxLevel())
            {
                RefreshRequirement(upType, level);
            }
        }

        // Runs after the level and requirements are updated, so the UI reads the new values; a
        // failure leaves all state unchanged.
        if (uiCallBack != null)
            uiCallBack(_isSuccess);
    }

    /// <summary>
    /// 更新此时升级所需的评分与消耗
    /// </summary>
    void RefreshRequirement(UGCTotalScoreType _upType, int _level)
    {
        // Reloads score need and cost from the record for the new level; currentScore is not
        // reread.
        RefUGCRate refTarget = RefUGCRate.GetRefData(_upType, _level);

        scoreNeed = refTarget.PointNeed;

        costItemId = refTarget.CostId;
        costItemCount = refTarget.CostNum;
    }

    #endregion
}
