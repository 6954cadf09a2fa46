/*
 * Backs the guild info screens by reading guild and member data from models obtained through
 * PersistentMgr and turning UI actions into model requests. It re-raises the guild model's name,
 * icon, notice and job-rename changes as its own parameterless events. Each request method checks
 * permissions locally, stores the caller's callback in a single field and passes a private handler
 * to the model. That handler raises refresh events and then forwards the result. myGuildMemberInfo
 * is a snapshot of the local player's membership taken in the constructor and re-read only after
 * an impeachment refresh or a successful demise. The skill-medal exchange flow expects
 * InitUpgradeWin before SelectExchangeNum and GuildSkillMedalExchange.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildBaseInfoBiz : CatBizBase 
{
	private FriendModel friendModel;
	private GuildModel guildModel;
	private IGuildData guildData;
	private IGuildMember guildMember;

	/// <summary>
	/// The models are fetched before myGuildMemberInfo is read, because that lookup goes through
	/// guildData; the four subscriptions made here are removed again in OnDispose.
	/// </summary>
	public GuildBaseInfoBiz()
	{
		friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
		guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
		guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
		guildMember = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMember>();

		int myPlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
		myGuildMemberInfo = guildData.GetGuildMemberData(myPlayerId);

		guildModel.GuildNameChanged += OnGuildNameChange;
		guildModel.GuildIconChanged += OnGuildIconChange;
		guildModel.GuildNoticeChanged += OnGuildAnnoChange;
		guildModel.GuildJobRenameEvent += OnGuildJobNameChange;

        // This is only the starting selection; InitUpgradeWin replaces it with the remaining daily
        // allowance.
        selectedNum = 1;

		// Both config values default to 0 when missing, which makes CalculateTotalPrice and the
		// level-0 allowance in GetRemainNum zero.
		exchangeRate = RefGeneral.GetIntValue("guildMoneyExchangeRate", 0);
		maxExchangeDefault = RefGeneral.GetIntValue("guildMoneyExchangeDailyLimitDef", 0);
		guildCultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
	}

	public delegate void GuildBaseInfoHandler();
	public delegate void GuildMemberInfoHandler(int _playerId);

    public event System.Action SelectNumChangeEvent;
	public event GuildBaseInfoHandler GuildNameChangedEvent;
	public event GuildBaseInfoHandler GuildIconChangedEvent;
	public event GuildBaseInfoHandler GuildNoticeChangedEvent;
	public event GuildBaseInfoHandler GuildJobNameChangeEvent;
	public event GuildBaseInfoHandler SetOperatePlayerEvent;
	public event GuildBaseInfoHandler DemisePresidentEvent;
	public event GuildBaseInfoHandler ImpeachRefreshEvent;
	public event GuildMemberInfoHandler MemberInfoRefreshEvent;

	/// <summary>
	/// There is one stored callback per request kind, so a second request of the same kind before
	/// the first reply replaces it, and both replies then reach the newer callback.
	/// </summary>
	private System.Action<bool> addFriendCallBack;
	private System.Action<bool> kickMemberCallBack;
	private System.Action<bool> appointJobCallBack;
	private System.Action<bool> demisePresidentCallBack;
	private System.Action<bool> renameJobCallBack;
	private System.Action<bool> exitGuildCallBack;
    private System.Action<bool> guildAccuseLeaderCallBack;
	
    public int selectedNum { get; private set; }
	public GuildMember myGuildMemberInfo { get; private set; }

	public int SkillMedal 
	{
		get { return guildData.GetGuildBaseData().SkillMedal; }
	}
	public int GuildFund 
	{
		get { return guildData.GetGuildBaseData().GuildFund; } 
	}
	public string guildName 
	{ 
		get { return guildData.GetGuildBaseData().Name; } 
	}
	
	public string guildIcon 
	{
		get { return this.getGuildIconById(guildData.GetGuildBaseData().Icon); } 
	}
	
	public int guildId 
	{ 
		get { return guildData.GetGuildBaseData().Id; } 
	}
	
	public int guildLevel 
	{ 
		get { return guildData.GetGuildBaseData().Level; } 
	}
	
	public int guildExp 
	{ 
		get { return guildData.GetGuildBaseData().Exp; } 
	}
	
	public GuildJobName guildJobName 
	{ 
		get { return guildData.GetGuildBaseData().GuildJobNames; } 
	}
	
	public string guildAnno 
	{ 
		get { return guildData.GetGuildBaseData().Declaration; } 
	}
	
	public string guildNotice 
	{ 
		get { return guildData.GetGuildBaseData().Notice; } 
	}
	
	/// <summary>
	/// Target of the member-action menu, set by TryOperatePlayer; the kick, appoint and demise
	/// handlers report this id in MemberInfoRefreshEvent rather than the id passed to the request.
	/// </summary>
	private int m_operationPlayerId;
	public int operationPlayerId
	{
		get { return m_operationPlayerId; }
		set { m_operationPlayerId = value; }
	}


	private GuildCultivateModel guildCultivateModel;
	private System.Action<bool> guildSkillMedalExchangeCallBack;

	private int exchangeRate;
	private int maxExchangeDefault;
	/// <summary>
	/// Upper bound for SelectExchangeNum, set by InitUpgradeWin; it stays 0 until then, so any
	/// earlier selection clamps to 0.
	/// </summary>
	public int curmaxExchangeNum;

    /// <summary>
    /// Sends the currently selected amount held in selectedNum, not a value passed in.
    /// </summary>
    public void GuildSkillMedalExchange(System.Action<bool> _callBack)
	{
		this.guildSkillMedalExchangeCallBack = _callBack;
		this.guildCultivateModel.GuildSkillMedalExchange(selectedNum, GuildSkillMedalExchangeCallBacl);
	}

	/// <summary>
	/// Forwards only success; on failure the stored callback is not called at all.
	/// </summary>
	private void GuildSkillMedalExchangeCallBacl(bool _isOk)
	{
		if(_isOk)
		{
			if(this.guildSkillMedalExchangeCallBack != null)
				this.guildSkillMedalExchangeCallBack(true);
		}
	}

	/// <summary>
	/// Also resets the selection to the full remaining count.
	/// </summary>
	public void InitUpgradeWin()
	{
		curmaxExchangeNum = GetRemainNum();
		selectedNum = curmaxExchangeNum;
	}

	/// <summary>
	/// While the guild's skillInfo entry under key 10 is missing or 0, the allowance is the
	/// configured default (TryGetValue leaves lv at 0); otherwise it is the value of the
	/// RefGuildSkill row for that level. Today's exchanges are then subtracted and the result
	/// clamped, e.g. an allowance of 5 with 3 used gives 2, and with 7 used gives 0.
	/// </summary>
	public int GetRemainNum()
	{
		int lv = 0;
		guildModel.GetGuildBaseData().skillInfo.TryGetValue(10, out lv);

		if(lv == 0)
		{
			return Mathf.Clamp(maxExchangeDefault - this.guildCultivateModel.DayGuildSkillExchange, 0, maxExchangeDefault);
		}
		else
		{
			int skillId =RefGuildSkill.GetSkillID(10,lv);
			var guildSkillSelfCultivateData = RefGuildSkill.GetRefData(skillId);

			return Mathf.Clamp(guildSkillSelfCultivateData.value - this.guildCultivateModel.DayGuildSkillExchange, 0, guildSkillSelfCultivateData.value);
		}
	}

	/// <summary>
	/// The member snapshot is re-read only when something is subscribed to ImpeachRefreshEvent.
	/// </summary>
	public void ImpeachRefresh()
	{
		if(ImpeachRefreshEvent != null)
		{
			int myPlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
			myGuildMemberInfo = guildData.GetGuildMemberData(myPlayerId);

			ImpeachRefreshEvent();
		}
	}

	public void SelectExchangeNum(int _num)
	{
		selectedNum = Mathf.Clamp(_num, 0, curmaxExchangeNum);

		if (SelectNumChangeEvent != null)
		{
			SelectNumChangeEvent();
		}
	}

	/// <summary>
	/// e.g. a rate of 100 with 3 selected costs 300.
	/// </summary>
	public int CalculateTotalPrice()
	{
		return exchangeRate * selectedNum;
	}

	/// <summary>
	/// True only for jobs ordered before VicePresident, following the comparisons in this class
	/// where a smaller GuildJob means a higher rank.
	/// </summary>
	public bool IsManager()
	{
		return this.myGuildMemberInfo.Job < GuildJob.VicePresident ;
	}

	public bool IsSelf(int _playerId)
	{
		return _playerId == Singleton<CharacterMgr>.Instance.PlayerId.Value;
	}
	
	/// <summary>
	/// Returns false and changes nothing when the id is the local player's.
	/// </summary>
	public bool TryOperatePlayer(int _playerId)
	{
		if(this.IsSelf(_playerId)) return false;
		
		this.operationPlayerId = _playerId;
		if(this.SetOperatePlayerEvent != null)
		{
			this.SetOperatePlayerEvent();
		}
		
		return true;
	}
	
	/// <summary>
	/// Any job outside the four cases yields an empty string.
	/// </summary>
	public string GetGuildJobName(GuildJob _job)
	{
		string result = string.Empty;
		switch (_job)
		{
			case GuildJob.President:  result = this.guildData.GetGuildBaseData().GuildJobNames.PresidentName; break;
			case GuildJob.VicePresident: result = this.guildData.GetGuildBaseData().GuildJobNames.VicePresidentName; break;
			case GuildJob.Elite: result = this.guildData.GetGuildBaseData().GuildJobNames.EliteName; break;
			case GuildJob.Normal: result = this.guildData.GetGuildBaseData().GuildJobNames.NormalName; break;
		}
		
		return result;
	}
	
	public int GetGuildMemberCount()
	{
		return this.guildData.GetGuildMemberCount();
	}
	
	/// <summary>
	/// Sorts the list returned by guildData in place before handing it out.
	/// </summary>
	public List<int> GetGuildMemberList()
	{
		List<int> result = this.guildData.GetAllGuildMember();
		this.SortGuildMember(result);

		return result;
	}
		
	public GuildMember GetGuildMember(int _playerId)
	{
		return this.guildData.GetGuildMemberData(_playerId);
	}

	/// <summary>
	/// Builds the menu from both ranks, with a smaller GuildJob meaning a higher rank. e.g. a
	/// President viewing an Elite who isn't a friend gets AddFriend, KickOut, Demise,
	/// AppointVicePresident and AppointNormal; AppointElite is left out because the target already
	/// holds that job.
	/// </summary>
	public static List<GuildMemberOperation> GetMemberOperationFunctionList(GuildJob _me, GuildJob _target, bool _isFriend)
	{
		List<GuildMemberOperation> result = new List<GuildMemberOperation>();
	
		if(!_isFriend) result.Add(GuildMemberOperation.AddFriend);
		
		bool canKick = _me <= GuildJob.VicePresident && _me < _target;//从会长，副会长依次往下踢
		if (canKick) result.Add(GuildMemberOperation.KickOut);
		
		bool canDemise = (_me == GuildJob.President) && (_target != GuildJob.President);//只有会长能禅让
		if (canDemise) result.Add(GuildMemberOperation.Demise);
		
		// Each appointment needs me at or above President and the target ranked below me, and it
		// is left out for the job the target already holds.
		bool canApointVicePresident = _me <= GuildJob.President && _target > _me && (_target != GuildJob.VicePresident);//只有会长能任命
		if (canApointVicePresident) result.Add(GuildMemberOperation.AppointVicePresident);
		
		bool canApointElite = _me <= GuildJob.President && _target > _me && (_target != GuildJob.Elite);
		if (canApointElite) result.Add(GuildMemberOperation.AppointElite);
		
		bool canApointNormal = _me <= GuildJob.President && _target > _me && (_target != GuildJob.Normal);
		if (canApointNormal) result.Add(GuildMemberOperation.AppointNormal);

		return result;
	}
	
	public void RequestAddFriend(int _playerId, System.Action<bool> _callBack)
	{
		// Ids of zero or below return without calling the callback, as do the permission checks in
		// these request methods.
		if(_playerId <= 0) return;

		addFriendCallBack = _callBack;
		friendModel.AddFriend(_playerId, AddFriendCallBack);
	}
	
	public void RequestKickMember(int _playerId, System.Action<bool> _callBack)
	{
		if(_playerId <= 0) return;
		
		GuildMember guildMember = this.myGuildMemberInfo;
		if ((guildMember.Job != GuildJob.President) && (this.myGuildMemberInfo.Job != GuildJob.VicePresident))//只有会长或副会长可以
			return;
		
		kickMemberCallBack = _callBack;
		this.guildMember.RequestKickMember(_playerId, KickMemberCallBack);
	}

	public void RequestAppointJob(int _playerId, GuildJob _job, System.Action<bool> _callBack)
	{
		if(_playerId <= 0) return;

		if(this.myGuildMemberInfo.Job != GuildJob.President) return;//只有会长可以

        // Only VicePresident and Elite have a configured cap; for other jobs a curNum of 0 against
        // int.MaxValue never blocks.
        int MaxNum = int.MaxValue;
        int curNum = 0;

        switch (_job)
        {
            case GuildJob.VicePresident:
                

                MaxNum = RefGeneral.GetIntValue("GuildViceLeaderMax", 0); ;
                curNum = guildData.GetGuildMemberCountByJob(_job);
                break;
            case GuildJob.Elite:
                MaxNum = RefGeneral.GetIntValue("GuildEliteMax",0); ;
                curNum = guildData.GetGuildMemberCountByJob(_job);
                break;
        }

        // e.g. with a cap of 2 and 2 vice presidents already, it shows the failure tip with the
        // job name and cap, then returns without calling the callback.
        if (curNum >= MaxNum)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildSetJobFailure", GetGuildJobName(_job), MaxNum), 200f, 1f);
            return;
        }

		// The callback is stored only after all checks pass.
		appointJobCallBack = _callBack;
		this.guildMember.RequestAppointJob(_playerId, (int)_job, AppointJobCallBack);
	}

	public void RequestDemisePresident(int _targetPlayerId, System.Action<bool> _callBack)
	{
		if(_targetPlayerId <= 0) return;
		
		if(this.myGuildMemberInfo.Job != GuildJob.President) return;//只有会长可以
		
		demisePresidentCallBack = _callBack;
		this.guildMember.RequestDemisePresident(_targetPlayerId, DemisePresidentCallBack);
	}
	
	public void RequestExitGuild(int _playerId, System.Action<bool> _callBack)
	{
		// Only the local player can leave; any other id returns silently.
		if(!this.IsSelf(_playerId)) return;

		string message = string.Empty;
		// The prompt depends on role: non-presidents get GuildQuitNormal, a president with other
		// members gets GuildQuitLeader, and a president who is the only member gets
		// GuildQuitOnlyLeader.
		if(this.myGuildMemberInfo.Job != GuildJob.President)
		{
			message = GameMessage.GetLang("GuildQuitNormal");
		}
		else
		{
			int memberCount = this.guildData.GetGuildMemberCount();
			if(memberCount > 1)
			{
				message = GameMessage.GetLang("GuildQuitLeader");
			}
			else
			{
				message = GameMessage.GetLang("GuildQuitOnlyLeader");
			}
		}
		
		// The first delegate does nothing; only the second stores the callback and sends the exit
		// request, so nothing is requested until the box answers.
		GameMessage.ConfirmCancelBox(message, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), 
			delegate()	{	}, 
			delegate()	{
				this.exitGuildCallBack = _callBack;
				this.guildMember.RequestExitGuild(ExitGuildCallBack);
		}, string.Empty, false);
	}

	private void AddFriendCallBack(bool _ok)
	{
		if(_ok)
		{
			
		}
	}
	
	private void KickMemberCallBack(bool _ok)
	{
		if(_ok)
		{
			
		}

		// The refresh runs on both success and failure, before the caller's callback.
		if(MemberInfoRefreshEvent != null)
			MemberInfoRefreshEvent(this.operationPlayerId);

		if(this.kickMemberCallBack != null) 
			this.kickMemberCallBack(_ok);
	}

	private void AppointJobCallBack(bool _ok)
	{
		if(_ok)
		{
            
		}

		if (MemberInfoRefreshEvent != null)
			MemberInfoRefreshEvent(this.operationPlayerId);

		if (this.appointJobCallBack != null) 
			this.appointJobCallBack(_ok);

	}

	private void DemisePresidentCallBack(bool _ok)
	{
		if(_ok)
		{
            
			// The local player's job changed after handing over the presidency, so the snapshot is
			// re-read before the events fire; the order is DemisePresidentEvent, then the member
			// refresh, then the caller's callback.
			int myPlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
			myGuildMemberInfo = guildData.GetGuildMemberData(myPlayerId);
		}

		if(DemisePresidentEvent != null)
			DemisePresidentEvent();

		if(MemberInfoRefreshEvent != null)
			MemberInfoRefreshEvent(this.operationPlayerId);

		if (this.demisePresidentCallBack != null) 
			this.demisePresidentCallBack(_ok);
	}

	private void ExitGuildCallBack(bool _ok)
	{
        
		if (_ok)
		{
			
		}
		
		if (this.exitGuildCallBack != null) 
			this.exitGuildCallBack(_ok);
	}

	/// <summary>
	/// The model's (object, EventArgs) events are reduced to parameterless ones; the job-rename
	/// event already carries no arguments.
	/// </summary>
	private void OnGuildNameChange(object _obj, System.EventArgs e)
	{
		if (GuildNameChangedEvent != null)
			GuildNameChangedEvent();
	}
	
	private void OnGuildIconChange(object _obj, System.EventArgs e)
	{
		if (GuildIconChangedEvent != null)
			GuildIconChangedEvent();
	}
	
	private void OnGuildAnnoChange(object _obj, System.EventArgs e)
	{
		if (GuildNoticeChangedEvent != null)
			GuildNoticeChangedEvent();
	}
	
	private void OnGuildJobNameChange()
	{
		if (GuildJobNameChangeEvent != null)
			GuildJobNameChangeEvent();
	}


	/// <summary>
	/// Removes the same four handlers the constructor added, so the models stop calling into this
	/// object; SelectNumChangeEvent is the only one of its own events that is cleared.
	/// </summary>
	protected override void OnDispose()
	{
		guildModel.GuildNameChanged -= OnGuildNameChange;
		guildModel.GuildIconChanged -= OnGuildIconChange;
		guildModel.GuildNoticeChanged -= OnGuildAnnoChange;
		guildModel.GuildJobRenameEvent -= OnGuildJobNameChange;

        SelectNumChangeEvent = null;

		base.OnDispose();
	}


	/// <summary>
	/// Ordering is the local player first, then members whose LastOnLineTime is 0, then the smaller
	/// Job (higher rank), then the higher ContributionDay, then the higher PlayerId. Members are
	/// looked up again on every comparison.
	/// </summary>
	private void SortGuildMember(List<int> _memberList)
	{
		_memberList.Sort(
		    delegate(int idA, int idB)
			{
				GuildMember memberA = this.GetGuildMember(idA);
				GuildMember memberB = this.GetGuildMember(idB);
					
				bool isSelfA = this.IsSelf(memberA.PlayerId);
				bool isSelfB = this.IsSelf(memberB.PlayerId);
					
				if (isSelfA && !isSelfB) return -1;
				else if (!isSelfA && isSelfB) return 1;
					
				if(memberA.LastOnLineTime == 0 && memberB.LastOnLineTime > 0) return -1;
				if(memberA.LastOnLineTime > 0 && memberB.LastOnLineTime == 0) return 1;
					
				if ((int)memberA.Job < (int)memberB.Job) return -1;
				else if ((int)memberA.Job > (int)memberB.Job) return 1;
					
				if (memberA.ContributionDay > memberB.ContributionDay) return -1;
				else if (memberA.ContributionDay < memberB.ContributionDay) return 1;
					
				if (memberA.PlayerId > memberB.PlayerId) return -1;
				if (memberA.PlayerId < memberB.PlayerId) return 1;
					
				return 0;
			}
		);
	}

	private string getGuildIconById( int _id )
	{
		return GuildBaseData.GetIconById(_id);
	}

    /// <summary>
    /// Sent without the local job check that the other requests make.
    /// </summary>
    public void RequestGuildAccuseLeader(System.Action<bool> _callBack)
	{
		guildAccuseLeaderCallBack = _callBack;
		guildModel.RequestGuildAccuseLeader(GuildAccuseLeaderCallBack);
	}

	private void GuildAccuseLeaderCallBack(bool _isOk)
	{
		if (_isOk)
		{
			
		}
		
		if (this.guildAccuseLeaderCallBack != null) 
			this.guildAccuseLeaderCallBack(_isOk);
	}
}
