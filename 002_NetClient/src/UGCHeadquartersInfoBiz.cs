/*
 * Gathers castle upgrade state for display and requests upgrades. The constructor reads the
 * cultivate model, the level cap and the score once, then looks up rank rows for the current and
 * next level. Level and experience remain live reads of the model. After a successful upgrade the
 * rank rows are refreshed before the caller's callback runs.
 */
using System;
using UnityEngine;

public class UGCHeadquartersInfoBiz : CatBizBase
{
	private UGCCultivateModel cultivateModel;
	private Action<bool> upradeCallBack;
	private int m_Cup;
	public int cup
	{
		get { return m_Cup; }
		private set { m_Cup = value; }
	}

	public int level
	{
		get { return cultivateModel.castleData.level; }
	}

	private int m_MaxLevel;
	public int maxLevel
	{
		get { return m_MaxLevel; }
		private set { m_MaxLevel = value; }
	}

	public int experience
	{
		get { return cultivateModel.castleData.experience; }
	}

	private RefFloatIslandRank m_RankInfo;
	public RefFloatIslandRank rankInfo
	{
		get { return m_RankInfo; }
		private set { m_RankInfo = value; }
	}

	private RefFloatIslandRank m_NextRankInfo;
	public RefFloatIslandRank nextRankInfo
	{
		get { return m_NextRankInfo; }
		private set { m_NextRankInfo = value; }
	}

	public UGCHeadquartersInfoBiz()
	{
		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
		maxLevel = Singleton<GeneralDefine>.Instance.ugcCastleMaxLevel;
		cup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
		RefreshBaseInfo();
	}

	/// <summary>
	/// Checks in order and reports the first failure: 3 at the level cap, 1 when experience is
	/// below the current rank's CastleUpgradeExp, and 2 when team level is under teamLevelLimit.
	/// </summary>
	public bool CheckUpgradable(out int _errorId)
	{
		_errorId = 0;
		if (level >= maxLevel) {
			_errorId = 3;
			return false;
		}
		if (experience < rankInfo.CastleUpgradeExp) {
			_errorId = 1;
			return false;
		}
		if(Singleton<CharacterMgr>.Instance.TeamLevel.Value < rankInfo.teamLevelLimit) {
            _errorId = 2;
            return false;
        }
		return true;
    }

    public void RequestUprade(Action<bool> _callBack)
	{
		// Only the latest callback is kept; a second request made before the reply replaces the
		// first.
		this.upradeCallBack = _callBack;
		this.cultivateModel.RequestCastleUpgrade(UpgradeCallBack);
	}
	private void RefreshBaseInfo()
	{
		rankInfo = RefFloatIslandRank.GetRefData(level);
		// The next level is clamped to maxLevel, so at level 10 with a cap of 10 both rows are for
		// level 10.
		nextRankInfo = RefFloatIslandRank.GetRefData(Mathf.Clamp(level + 1, 0, maxLevel));
	}
	private void UpgradeCallBack(bool _ok)
	{
		if (_ok)
		{
            RefreshBaseInfo();

        }
		if (upradeCallBack != null)
		{
			upradeCallBack(_ok);
		}
	}
}
