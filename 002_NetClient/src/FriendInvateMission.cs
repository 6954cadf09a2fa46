/// <summary>
/// Turns a server progress record for an invitation task into client state with a claim flag. The
/// constructor copies the record's fields and then calls SetGainedState. That method looks up the
/// task's reference data and sets state 2 when every reward tier is claimed, 1 when progress meets
/// the next tier's required count, and 0 otherwise.
/// </summary>
public class FriendInvateMission
{
    public int id;
    public int missionPorgresss;
    public int gainedProgress;
    public int gainState;    // 0表示不可领取，1表示可领取  2表示已完成

    public FriendInvateMission(NetClient.InvitationTaskProgress _info)
    {
        id = _info._task_id;
        missionPorgresss = _info._met_progress;
        gainedProgress=_info._gained_progress;
       
        SetGainedState(id, gainedProgress, missionPorgresss);
    }

	
	
    /// <summary>
    /// 设置领取状态
    /// </summary>
    public void SetGainedState(int id ,int gainedProgress, int missionProgress)
    {
        RefFriendInvite data = RefFriendInvite.GetRefData(id);


        if (gainedProgress >= data.rewardNum.Count)
        {
            gainState = 2;
        }
        else
        {
            int missionRequireNum = GetMissionRequireNum(id);
            gainState = missionProgress < missionRequireNum ? 0 : 1;
        }
    }
	
	public int GetMissionRequireNum(int  id)
	{
		RefFriendInvite data = RefFriendInvite.GetRefData(id);
		int re=0;
		
		// The index is the gainedProgress field, not a parameter, and it selects the next tier.
		// Past the table's end the last count repeats: with counts [1,3,5] and gainedProgress 4,
		// the result is 5.
		if(gainedProgress<data.palyerNum.Count)
			re=data.palyerNum[gainedProgress];
		else
		re=data.palyerNum[data.palyerNum.Count-1];
		
		return re;
	}
	
}
