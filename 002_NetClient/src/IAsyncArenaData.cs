using System;
using System.Collections.Generic;

/// <summary>
/// 竞技场数据
/// </summary>
public interface IAsyncArenaData
{
	/// <summary>
	/// 设置上次刷新时间
	/// </summary>
	/// <param name="_nowtime"></param>
	void SetRefreshtime(DateTime _nowtime);

	/// <summary>
	/// 获取上次刷新时间到现在的时间戳
	/// </summary>
	/// <param name="_nowtime">现在时间</param>
	/// <returns></returns>
	double GetRefreshtime(DateTime _nowtime);

	/// <summary>
	/// 获取刷新消耗
	/// </summary>
	/// <param name="_sec">CD时间戳</param>
	/// <returns></returns>
	int GetRefreshCost(int _sec);

	/// <summary>
	/// 请求竞技场清除CD
	/// </summary>
	/// <param name="_callBack"></param>
	void RequestArenaClearCD(Action<bool> _callBack);

	/// <summary>
	/// 设置购买时间
	/// </summary>
	void SetButtonTime(DateTime _nowtime);

	/// <summary>
	/// 获取CD时间戳
	/// </summary>
	/// <param name="_nowtime"></param>
	/// <returns></returns>
	double GetButtonTime(DateTime _nowtime);

	/// <summary>
	/// 购买竞技场挑战次数
	/// </summary>
	/// <param name="_time"></param>
	void BuyChallenge(int _time);

	/// <summary>
	/// 设置对手列表
	/// </summary>
	/// <param name="opponentList"></param>
	void SetOpponentList(List<OpponentInfo> opponentList);

	/// <summary>
	/// 获取对手列表
	/// </summary>
	/// <returns></returns>
	List<OpponentInfo> GetOpponentList();

	/// <summary>
	/// 注册对手列表改变的回调
	/// </summary>
	/// <param name="func"></param>
	void SubscribeOpponentListChange(OnOpponentListChange func);

	/// <summary>
	/// 注销对手列表改变的回调
	/// </summary>
	/// <param name="func"></param>
	void RemoveOpponentListChange(OnOpponentListChange func);

	/// <summary>
	/// 请求对手列表
	/// </summary>
	void RequestOpponentList(Action<bool> _callBack = null);

	/// <summary>
	/// 重新请求新的对手列表
	/// </summary>
	void AgainRequestOpponentList();

	/// <summary>
	/// 设置自己上阵的英雄列表
	/// </summary>
	/// <param name="myTeamList"></param>
	void SetMyTeamList(List<TeamViewHeroData> myTeamList);

	/// <summary>
	/// 获取自己上阵的英雄列表
	/// </summary>
	/// <returns></returns>
	List<int> GetMyTeamList();

	/// <summary>
	/// 允许对自己上阵的英雄改变时进行通知
	/// </summary>
	/// <param name="onMyTeamListChange"></param>
	void SubscribeMyTeamListChange(OnMyTeamListChange onMyTeamListChange);

	/// <summary>
	/// 注销对自己上阵的英雄改变时进行通知的委托
	/// </summary>
	void RemoveMyTeamListChange(OnMyTeamListChange func);

	/// <summary>
	/// 获取英雄武器的强化等级
	/// </summary>
	/// <param name="_actorId"></param>
	/// <returns></returns>
	int GetPvpWeaponLevel(int _actorId);

	/// <summary>
	/// 获取英雄技能强化等级
	/// </summary>
	/// <param name="_actorId"></param>
	/// <param name="_skillId"></param>
	/// <returns></returns>
	int GetPvpSkillLevel(int _actorId, int _skillId, EFighterType _type);

	/// <summary>
	/// 获取英雄普通攻击的解锁状态
	/// </summary>
	/// <param name="_skillId"></param>
	/// <returns></returns>
	bool GetHeroLevelSkillUnlock(int _actorId, int _skillId);

	/// <summary>
	/// 用于设置队伍数据
	/// </summary>
	/// <param name="info"></param>
	void SetAsyncArenaTeamInfo(AsyncArenaTeamInfo info);

	/// <summary>
	/// 用于获取队伍数据
	/// </summary>
	/// <returns></returns>
	AsyncArenaTeamInfo GetAsyncArenaTeamInfo();

	/// <summary>
	/// 允许队伍数据改变时通知自己
	/// </summary>
	/// <param name="func"></param>
	void SubscribeAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func);

	/// <summary>
	/// 注销队伍数据改变时通知自己
	/// </summary>
	void RemoveAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func);

	/// <summary>
	/// 获取阶位
	/// </summary>
	/// <returns></returns>
	int GetGrade();

	/// <summary>
	/// 设置竞技场排行
	/// </summary>
	/// <param name="rank"></param>
	void SetMyRank(int rank);

	/// <summary>
	/// 获取当前排名
	/// </summary>
	/// <returns></returns>
	int GetMyRank();

	/// <summary>
	/// 获取历史最高排名
	/// </summary>
	/// <returns></returns>
	int GetOldRank();

	/// <summary>
	/// 获取额外奖励
	/// </summary>
	/// <returns></returns>
	int GetExtraDiamond();

	/// <summary>
	/// 历史升阶次数
	/// </summary>
	/// <returns></returns>
	int GetHistoryRankUp();

	/// <summary>
	/// 历史压等位次
	/// </summary>
	/// <returns></returns>
	int GetHistoryOldStage();

	/// <summary>
	/// 获取历史最高大阶
	/// </summary>
	/// <returns></returns>
	int GetOldGrade();

	/// <summary>
	/// 返回当前阶位奖励信息
	/// </summary>
	/// <returns></returns>
    List<AsyncArenaSwipeBonusData> GetCurAward();

	/// <summary>
	/// Sets the bonus identifier list.
	/// </summary>
	/// <param name="idList">Identifier list.</param>
    void SetBonusIdList(List<int> idList);

	/// <summary>
	/// Gets the bonus identifier list.
	/// </summary>
	/// <returns>The bonus identifier list.</returns>
	List<int> GetBonusIdList();

	/// <summary>
	/// Sets the bonus number list.
	/// </summary>
	/// <param name="numList">Number list.</param>
	void SetBonusNumList(List<int> numList);

	/// <summary>
	/// Gets the bonus number list.
	/// </summary>
	/// <returns>The bonus number list.</returns>
	List<int> GetBonusNumList();

	/// <summary>
	/// 订阅排名改变事件
	/// </summary>
	/// <param name="func"></param>
	void SubscribeMyRankChange(OnMyRankChange func);

	/// <summary>
	/// 取消订阅排名改变事件
	/// </summary>
	/// <param name="func"></param>
	void RemoveMyRankChange(OnMyRankChange func);

	/// <summary>
	/// 请求进行快速挑战
	/// </summary>
	/// <param name="rank">Rank.</param>
	/// <param name="swipeTimes">Swipe times.</param>
	void DoAsyncArenaSwipe(int rank, int swipeTimes);

	/// <summary>
	/// Sets the async arena swipe data.
	/// </summary>
	/// <param name="swipeDataList">Swipe data list.</param>
	void SetAsyncArenaSwipeData(List<SwipeData> swipeDataList);

	/// <summary>
	/// Gets the async arena swipe data list.
	/// </summary>
	/// <returns>The async arena swipe data list.</returns>
	List<SwipeData> GetAsyncArenaSwipeDataList();

	/// <summary>
	/// 快速挑战结果数据改变时调用
	/// </summary>
	/// <param name="func"></param>
	void SubscribeAsyncArenaSwipeDataChange(OnAsyncArenaSwipeDataChange func);

	/// <summary>
	/// 注销快速挑战结果数据改变时调用
	/// </summary>
	void RemoveAsyncArenaSwipeDataChange(OnAsyncArenaSwipeDataChange func);
    
    /// <summary>
	/// 返回某一排名下的玩家信息
	/// </summary>
	/// <returns> The arena info at rank.</returns>
	/// <param name="rank">竞技场排名</param>
	OpponentInfo GetOpponentInfoAtRank(int rank);

    /// <summary>
    /// Gets the battle records.
    /// </summary>
    /// <param name="_callBack">_callBack 请求后回调.</param>
    void RequestArenaRecord(Action<bool> _callBack);

    /// <summary>
    /// Gets the arena record.
    /// </summary>
    /// <returns>The arena record.</returns>
    List<ArenaRecordData> GetArenaRecord();

    /// <summary>
    /// Sets the arena record.
    /// </summary>
    /// <param name="list">List.</param>
    void SetArenaRecord(List<ArenaRecordData> list);

    /// <summary>
    /// Subscribe the arena record.
    /// </summary>
    /// <param name="func">Func.</param>
    void SubscribeArenaRecordChange(OnArenaRecordChange func);

    /// <summary>
    /// Removes the arena record.
    /// </summary>
    /// <param name="func">Func.</param>
    void RemoveArenaRecordChange(OnArenaRecordChange func);
}
