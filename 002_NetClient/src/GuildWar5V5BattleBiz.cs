/*
 * Tracks the local team's view of a five-versus-five guild war battle and relays battle events to
 * listeners. The constructor copies an initial snapshot of scores, capture state, time and five
 * player slots. It then attaches handlers to delegates that the caller passes by reference, so
 * later network events flow through those handlers. Each hero or player handler ignores events
 * from other groups, updates the matching slot, and forwards a slot index to listeners added
 * through the Reg methods: 0 for the local player, 1 to 4 for teammates, and -1 if nothing
 * matched. DoSwitchHero goes the other way: it asks the injected switch function to act and
 * updates the local slots in its callback, while Clear resets the snapshot and drops every
 * listener.
 */
using UnityEngine;
using System;

/// <summary>
/// Each of the five slots pairs an Actor field for a living hero with a NetHeroBaseData field for a
/// dead one. The handlers log an error when both halves of a pair are set, and an emptied teammate
/// slot has both halves null.
/// </summary>
public class GuildWar5V5BattleBiz : CatBizBase {
	/// <summary>
	/// Marks a slot that has no player. The Online properties compare slot ids against it, and the
	/// online handler fills the first slot whose id equals it. Clear writes the literal -1, which
	/// is the same value.
	/// </summary>
	public const int OFFLINEPID = -1;
	/// <summary>
	/// These indices match the op values the handlers pass to listeners, where 0 is the local
	/// player and 1 to 4 are the teammate slots in order. The handlers write the numbers directly
	/// rather than these names.
	/// </summary>
	public const int MYPIDX = 0;
	public const int TEAMMATE01PIDX = 1;
	public const int TEAMMATE02PIDX = 2;
	public const int TEAMMATE03PIDX = 3;
	public const int TEAMMATE04PIDX = 4;

	/// <summary>
	/// Set from the constructor and switched to true by the begin-fight handler. Clear does not
	/// reset it, so it keeps its last value.
	/// </summary>
	private bool begin;
	//场景中心
	public GameObject SceneCenterGo;
	//己方玩家属性和英雄属性
		private int myReliveSecLeft;
		/// <summary>
		/// Group id of the local team. Every hero and player handler compares the event's group
		/// against it and drops events from any other group.
		/// </summary>
		private int myGid;
		/// <summary>
		/// No handler changes this id after construction; only Clear sets it back to -1.
		/// </summary>
		private int myPid = OFFLINEPID;
		private string myPname;
		private int myPlv;
		private int myHeroOnFieldRank;
		private int myHeroOnFieldLv;
		private int myHeroOnFieldStars;
		private int myHeroOnFieldPower;
		/// <summary>
		/// Teammate slots 01 to 04 are filled in order by the online handler. The offline handler
		/// empties them, setting the id back to OFFLINEPID, the name to null and the level to -1.
		/// </summary>
		private int teammate01Pid = OFFLINEPID;
		private string teammate01Pname;
		private int teammate01Plv;
		private int teammate02Pid = OFFLINEPID;
		private string teammate02Pname;
		private int teammate02Plv;
		private int teammate03Pid = OFFLINEPID;
		private string teammate03Pname;
		private int teammate03Plv;
		private int teammate04Pid = OFFLINEPID;
		private string teammate04Pname;
		private int teammate04Plv;
	/// <summary>
	/// Both scores are overwritten as a pair by the score handler; nothing here adds to them.
	/// </summary>
	private int myTeamScore;
	private int enemyTeamScore;
	/// <summary>
	/// Group id of the current holder. The owner handler compares each new value against it to tell
	/// listeners whether the holder changed.
	/// </summary>
	private int occupyGroup;
	/// <summary>
	/// Group currently capturing, with its progress in steps out of switchingStepMax. The switching
	/// handler overwrites all three together on every update.
	/// </summary>
	private int switchingGroup;
	private int switchingStep;
	private int switchingStepMax;
	/// <summary>
	/// Both values are copied straight from the overtime event; no counting down is done here.
	/// </summary>
	private int overTime;
	private int overTimeMax;

	private Actor myHeroOnField;					//上场英雄的Actor
	private NetHeroBaseData myHeroOnFieldDead;		//上场英雄死亡时的网络数据
	/// <summary>
	/// Bench heroes of the local player. Only the DoSwitchHero callback changes them, writing the
	/// hero taken off the field into whichever bench slot the incoming hero came from.
	/// </summary>
	private NetHeroBaseData myHeroOffField01;		//下场01英雄的网络数据
	private NetHeroBaseData myHeroOffField02;		//下场02英雄的网络数据
	private Actor teammate01;						//01队友的Actor
	private NetHeroBaseData teammateDead01;			//01队友死亡时的网络数据
	private Actor teammate02;						//02队友的Actor
	private NetHeroBaseData teammateDead02;			//02队友死亡时的网络数据
	private Actor teammate03;						//03队友的Actor
	private NetHeroBaseData teammateDead03;			//03队友死亡时的网络数据
	private Actor teammate04;						//04队友的Actor
	private NetHeroBaseData teammateDead04;			//04队友死亡时的网络数据

	/// <summary>
	/// Listener delegates are filled by the Reg methods with +=, so several listeners can stack,
	/// and Clear sets all of them to null. The int passed to the death, transform, revive and
	/// offline listeners is a slot index.
	/// </summary>
	private Action<int> onHeroOnFieldDead;				//己方上场英雄死亡
	private Action<int> onHeroOnFieldDeformate;			//己方上场英雄变身
	private Action<int> onHeroOnFieldResuscitate;		//己方死亡英雄复活
	/// <summary>
	/// Unlike the other player listeners, this one receives the player id rather than the slot the
	/// player was placed in.
	/// </summary>
	private Action<int, Actor, NetHeroBaseData, string, int> onPlayerOnLineAction;		//己方队员上线
	private Action<int> onPlayerOffLineAction;			//己方队员下线
	private Action<int, Actor, NetHeroBaseData> onSwitchHero;				//己方玩家在场内切换英雄时被动
	/// <summary>
	/// Not a listener but the function that performs a switch. It takes the hero instance id and a
	/// callback to run with the new on-field actor, its dead data and the hero taken off. It is set
	/// in the constructor and used only by DoSwitchHero.
	/// </summary>
	private Action<ushort, Action<Actor, NetHeroBaseData, NetHeroBaseData>> doSwitchHero;		//己方玩家在场内切换英雄时主动
	private Action<int, int> onUpdateScore;						//双方分数变化
	private Action<bool> onUpdateOwner;							//占领者变化
	private Action<bool, bool, int, int> onSwitchingGroup; 		//切换占领小组变化
	private Action<int, int> onOverTime;						//剩余时间发生变化
	private Action<bool, int, string, string, int> onKillMsg;		//杀人信息

	private Action onBeginFight;			//开战

	/// <summary>
	/// Each ref parameter is a delegate variable owned by the caller. Because it is passed by
	/// reference, the += below changes the caller's variable itself, so invoking it there runs
	/// these handlers. A plain parameter would receive only a copy, and the subscription would be
	/// lost when the constructor returns. The handlers capture this object and stay attached after
	/// Clear, which only nulls the fields they forward to.
	/// </summary>
	public GuildWar5V5BattleBiz(bool _begin, GameObject _sceneCenterGo, int _reliveSecLeft, int _myGroupId, int _myTeamScore, int _enemyTeamScore, int _occupyGroup, int _switchingGroup, int _switchingStep, int _switchingStepMax, int _overTime, int _overTimeMax, int _myPlayerId, string _myPlayerName, int _myPlayerLv, int _myHeroOnFieldRank, int _myHeroOnFieldLv, int _myHeroOnFieldStars, int _myHeroOnFieldPower, int _teammate01PlayerId, string _teammate01PlayerName, int _teammate01PlayerLv, int _teammate02PlayerId, string _teammate02PlayerName, int _teammate02PlayerLv, int _teammate03PlayerId, string _teammate03PlayerName, int _teammate03PlayerLv, int _teammate04PlayerId, string _teammate04PlayerName, int _teammate04PlayerLv, Actor _myHeroOnField, NetHeroBaseData _myHeroOnFieldDead, NetHeroBaseData _myHeroOffField01, NetHeroBaseData _myHeroOffField02, Actor _teammate01, NetHeroBaseData _teammateDead01, Actor _teammate02, NetHeroBaseData _teammateDead02, Actor _teammate03, NetHeroBaseData _teammateDead03, Actor _teammate04, NetHeroBaseData _teammateDead04, ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead, ref Action<int, bool, Actor, bool> _onHeroDeformate, ref Action<int, bool, Actor, bool> _onHeroResuscitate, ref Action<int, int, Actor, NetHeroBaseData, string, int> _onPlayerOnLineAction, ref Action<int, int> _onPlayerOffLineAction, ref Action<int, int, Actor, NetHeroBaseData> _onSwitchHero, Action<ushort, Action<Actor, NetHeroBaseData, NetHeroBaseData>> _doSwitchHero, ref Action<int, int, int> _onUpdateScore, ref Action<int> _onUpdateOwner, ref Action<int, int, int> _onSwitchingGroup, ref Action<int, int> _onOvertime, ref Action<bool, int, string, string, int> _onKillMsg, ref Action _onBeginFight) {
		CatDebugger.Log("<color=blue>GuildWar5V5BattleBiz.GuildWar5V5BattleBiz(...)</color>");
		begin = _begin;

		SceneCenterGo = _sceneCenterGo;

		myReliveSecLeft = _reliveSecLeft;
		myGid = _myGroupId;

		myTeamScore = _myTeamScore;
		enemyTeamScore = _enemyTeamScore;
		occupyGroup = _occupyGroup;
		switchingGroup = _switchingGroup;
		switchingStep = _switchingStep;
		switchingStepMax = _switchingStepMax;
		overTime = _overTime;
		overTimeMax = _overTimeMax;

		//己方玩家属性和英雄属性
		myPid = _myPlayerId;
		myPname = _myPlayerName;
		myPlv = _myPlayerLv;
		myHeroOnFieldRank = _myHeroOnFieldRank;
		myHeroOnFieldLv = _myHeroOnFieldLv;
		myHeroOnFieldStars = _myHeroOnFieldStars;
		myHeroOnFieldPower = _myHeroOnFieldPower;
		teammate01Pid = _teammate01PlayerId;
		teammate01Pname = _teammate01PlayerName;
		teammate01Plv = _teammate01PlayerLv;
		teammate02Pid = _teammate02PlayerId;
		teammate02Pname = _teammate02PlayerName;
		teammate02Plv = _teammate02PlayerLv;
		teammate03Pid = _teammate03PlayerId;
		teammate03Pname = _teammate03PlayerName;
		teammate03Plv = _teammate03PlayerLv;
		teammate04Pid = _teammate04PlayerId;
		teammate04Pname = _teammate04PlayerName;
		teammate04Plv = _teammate04PlayerLv;

		myHeroOnField = _myHeroOnField;
		myHeroOnFieldDead = _myHeroOnFieldDead;
		myHeroOffField01 = _myHeroOffField01;
		myHeroOffField02 = _myHeroOffField02;
		teammate01 = _teammate01;
		teammateDead01 = _teammateDead01;
		teammate02 = _teammate02;
		teammateDead02 = _teammateDead02;
		teammate03 = _teammate03;
		teammateDead03 = _teammateDead03;
		teammate04 = _teammate04;
		teammateDead04 = _teammateDead04;

		// Death handler: finds the slot holding the dying hero by comparing the event's HeroInstId
		// with each living Actor's InstId, moves that slot from alive to dead, and reports the
		// slot. Slot fields change only while a death listener is registered; otherwise the event
		// is logged as an error and nothing is stored.
		_onHeroDead += (_group, _isMyPlayer, _d, _2)=>{	//teammate是否是因为我变身而死亡的标志()
			if(_group == myGid) {
				if(onHeroOnFieldDead != null) {
					//以后所有死亡都设计成不可逆的
					//死亡逻辑处理
					int op = -1;	//设置为死亡的是自己（我自己处理死亡）
					// Checks run from the local slot through teammates 01 to 04, and the first
					// match wins. For example, if teammate02 has InstId 7 and the event's
					// HeroInstId is 7, teammate02 becomes null, teammateDead02 takes the event
					// data, and listeners receive 2.
					if(myHeroOnField != null && myHeroOnField.InstId == _d.HeroInstId) {		//死掉的是自己上场英雄
						if(myHeroOnFieldDead != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， myHeroOnField 和 myHeroOnFieldDead 都不为空");
						}
						op = 0;
						myHeroOnField = null;	//使myHeroOnField为null，之后只能靠onHeroOnFieldResuscitate改变myHeroOnField
						myHeroOnFieldDead = _d;	//使上场英雄已死亡
					} else if(teammate01 != null && teammate01.InstId == _d.HeroInstId) {		//死掉的是01队员
						if(teammateDead01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， teammate01 和 teammateDead01 都不为空");
						}
						op = 1;
						teammate01 = null;
						teammateDead01 = _d;
					} else if(teammate02 != null && teammate02.InstId == _d.HeroInstId) {
						if(teammateDead02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， teammate02 和 teammateDead02 都不为空");
						}
						op = 2;
						teammate02 = null;
						teammateDead02 = _d;
					} else if(teammate03 != null && teammate03.InstId == _d.HeroInstId) {
						if(teammateDead03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， teammate03 和 teammateDead03 都不为空");
						}
						op = 3;
						teammate03 = null;
						teammateDead03 = _d;
					} else if(teammate04 != null && teammate04.InstId == _d.HeroInstId) {
						if(teammateDead04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， teammate04 和 teammateDead04 都不为空");
						}
						op = 4;
						teammate04 = null;
						teammateDead04 = _d;
					} else {
						// An unmatched death is logged at plain level rather than as an error, so
						// it passes through to listeners as -1 without an error entry.
						CatDebugger.Log("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead， 找不到死亡英雄（如果为召唤物死亡请忽略）");
					}
					onHeroOnFieldDead(op);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDead == null");
				}
			}
		};
		// Transform handler: matches the event Actor's InstId against each living slot and stores
		// the event Actor in that slot, which stays alive; dead data is left as it was. An
		// unmatched transform is logged as an error and forwarded as -1.
		_onHeroDeformate += (_group, _isMyPlayer, _d, _2)=>{
			if(_group == myGid) {
				if(onHeroOnFieldDeformate != null) {
					//变身逻辑
					int op = -1;
					if(myHeroOnField != null && myHeroOnField.InstId == _d.InstId) {		//变身的是自己上场英雄
						if(myHeroOnFieldDead != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， myHeroOnField 和 myHeroOnFieldDead 都不为空");
						}
						op = 0;
						// Matching is by InstId, so the incoming Actor must carry the same InstId
						// as the one it replaces for later events to find this slot.
						myHeroOnField = _d;
					} else if(teammate01 != null && teammate01.InstId == _d.InstId) {		//变身的是01队员
						if(teammateDead01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， teammate01 和 teammateDead01 都不为空");
						}
						op = 1;
						teammate01 = _d;
					} else if(teammate02 != null && teammate02.InstId == _d.InstId) {
						if(teammateDead02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， teammate02 和 teammateDead02 都不为空");
						}
						op = 2;
						teammate02 = _d;
					} else if(teammate03 != null && teammate03.InstId == _d.InstId) {
						if(teammateDead03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， teammate03 和 teammateDead03 都不为空");
						}
						op = 3;
						teammate03 = _d;
					} else if(teammate04 != null && teammate04.InstId == _d.InstId) {
						if(teammateDead04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， teammate04 和 teammateDead04 都不为空");
						}
						op = 4;
						teammate04 = _d;
					} else {
						CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate， 找不到变身英雄");
					}

					onHeroOnFieldDeformate(op);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldDeformate == null");
				}
			}
		};
		// Revive handler, the reverse of the death handler. It compares the event Actor's InstId
		// with each slot's dead HeroInstId, clears the dead data and stores the Actor as the
		// living hero. As with the other hero handlers, slots change only while a revive listener
		// is registered.
		_onHeroResuscitate += (_group, _isMyPlayer, _d, _2)=>{
			if(_group == myGid) {
				if(onHeroOnFieldResuscitate != null) {
					//复活逻辑
					int op = -1;
					// A slot is found only through its dead data, so a revive for a hero that
					// never went through the death handler matches nothing and reaches listeners
					// as -1.
					if(myHeroOnFieldDead != null && myHeroOnFieldDead.HeroInstId == _d.InstId) {		//复活的是上场英雄
						if(myHeroOnField != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， myHeroOnField 和 myHeroOnFieldDead 都不为空");
						}
						op = 0;
						myHeroOnFieldDead = null;
						myHeroOnField = _d;
					} else if(teammateDead01 != null && teammateDead01.HeroInstId == _d.InstId) {		//复活的是01队员
						if(teammate01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， teammate01 和 teammateDead01 都不为空");
						}
						op = 1;
						teammateDead01 = null;
						teammate01 = _d;
					} else if(teammateDead02 != null && teammateDead02.HeroInstId == _d.InstId) {
						if(teammate02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， teammate02 和 teammateDead02 都不为空");
						}
						op = 2;
						teammateDead02 = null;
						teammate02 = _d;
					} else if(teammateDead03 != null && teammateDead03.HeroInstId == _d.InstId) {
						if(teammate03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， teammate03 和 teammateDead03 都不为空");
						}
						op = 3;
						teammateDead03 = null;
						teammate03 = _d;
					} else if(teammateDead04 != null && teammateDead04.HeroInstId == _d.InstId) {
						if(teammate04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， teammate04 和 teammateDead04 都不为空");
						}
						op = 4;
						teammateDead04 = null;
						teammate04 = _d;
					} else {
						CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate， 找不到复活英雄");
					}

					onHeroOnFieldResuscitate(op);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onHeroOnFieldResuscitate == null");
				}
			}
		};
		// Online handler: places the player in the first teammate slot whose id is OFFLINEPID,
		// filling the id, name, level, living Actor and dead data. For example, if slot 01 is
		// taken and slots 02 and 03 are free, the player goes to 02. Listeners receive the raw
		// event values, not the chosen slot.
		_onPlayerOnLineAction += (_group, _playerId, _d, _dDead, _name, _playerLv)=>{
			// An id of OFFLINEPID is logged but not rejected; if it is stored, the slot still
			// reads as offline.
			if(_playerId == OFFLINEPID) {
				CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， _playerId == OFFLINEPID");
			}
			if(_group == myGid) {
				if(onPlayerOnLineAction != null) {
					//玩家上下线逻辑处理
					if(!Teammate01Online) {
						teammate01Pid = _playerId;
						teammate01Pname = _name;
						teammate01Plv = _playerLv;
						if(teammate01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammate01 != null");
						}
						teammate01 = _d;
						if(teammateDead01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammateDead01 != null");
						}
						teammateDead01 = _dDead;
					} else if(!Teammate02Online) {
						teammate02Pid = _playerId;
						teammate02Pname = _name;
						teammate02Plv = _playerLv;
						if(teammate02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammate02 != null");
						}
						teammate02 = _d;
						if(teammateDead02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammateDead02 != null");
						}
						teammateDead02 = _dDead;
					} else if(!Teammate03Online) {
						teammate03Pid = _playerId;
						teammate03Pname = _name;
						teammate03Plv = _playerLv;
						if(teammate03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammate03 != null");
						}
						teammate03 = _d;
						if(teammateDead03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammateDead03 != null");
						}
						teammateDead03 = _dDead;
					} else if(!Teammate04Online) {
						teammate04Pid = _playerId;
						teammate04Pname = _name;
						teammate04Plv = _playerLv;
						if(teammate04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammate04 != null");
						}
						teammate04 = _d;
						if(teammateDead04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction， teammateDead04 != null");
						}
						teammateDead04 = _dDead;
					}

					// When all four slots are taken, none of the branches runs and nothing is
					// stored, yet listeners are still told the player came online.
					onPlayerOnLineAction(_playerId, _d, _dDead, _name, _playerLv);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOnLineAction == null");
				}
			}
		};
		// Offline handler: finds the teammate slot whose id equals the event's player id, resets
		// its id, name and level, clears both hero fields and reports the slot. The local player's
		// slot is not checked here, and an unknown id reports -1 without changing anything.
		_onPlayerOffLineAction += (_group, _playerId)=>{
			if(_playerId == OFFLINEPID) {
				CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， _playerId == OFFLINEPID");
			}
			if(_group == myGid) {
				if(onPlayerOffLineAction != null) {
					int op = -1;
					// Empty slots hold OFFLINEPID, so an event carrying that id, which is logged
					// above, matches the first empty slot and resets it again.
					if(teammate01Pid == _playerId) {
						teammate01Pid = OFFLINEPID;
						teammate01Pname = null;
						teammate01Plv = -1;
						// One of the pair, a living Actor or dead data, is expected before
						// removal. Both set or both null is logged, and the slot is cleared either
						// way.
						if(teammate01 != null && teammateDead01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate01 != null && teammateDead01 != null");
						} else if(teammate01 == null && teammateDead01 == null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate01 == null && teammateDead01 == null");
						}
						op = 1;
						teammate01 = null;
						teammateDead01 = null;
					} else if(teammate02Pid == _playerId) {
						teammate02Pid = OFFLINEPID;
						teammate02Pname = null;
						teammate02Plv = -1;
						if(teammate02 != null && teammateDead02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate02 != null && teammateDead02 != null");
						} else if(teammate02 == null && teammateDead02 == null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate02 == null && teammateDead02 == null");
						}
						op = 2;
						teammate02 = null;
						teammateDead02 = null;
					} else if(teammate03Pid == _playerId) {
						teammate03Pid = OFFLINEPID;
						teammate03Pname = null;
						teammate03Plv = -1;
						if(teammate03 != null && teammateDead03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate03 != null && teammateDead03 != null");
						} else if(teammate03 == null && teammateDead03 == null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate03 == null && teammateDead03 == null");
						}
						op = 3;
						teammate03 = null;
						teammateDead03 = null;
					} else if(teammate04Pid == _playerId) {
						teammate04Pid = OFFLINEPID;
						teammate04Pname = null;
						teammate04Plv = -1;
						if(teammate04 != null && teammateDead04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate04 != null && teammateDead04 != null");
						} else if(teammate04 == null && teammateDead04 == null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction， teammate04 == null && teammateDead04 == null");
						}
						op = 4;
						teammate04 = null;
						teammateDead04 = null;
					}

					onPlayerOffLineAction(op);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onPlayerOffLineAction == null");
				}
			}
		};
		// Passive switch handler for switch events of the local group. The slot is found by the
		// removed hero's instance id, checked against both the living Actor and the dead data of
		// each slot, and both fields are overwritten with the event's values. The event is
		// expected to carry only one of _d and _dDead, and that is logged when both are set.
		_onSwitchHero += (_group, _removeHeroInstId, _d, _dDead)=>{
			if(_d != null && _dDead != null) {
				CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero， _d != null && _dDead != null");
			}

			if(_group == myGid) {
				if(onSwitchHero != null) {
					//切换英雄处理
					int op = -1;
					// Checking each slot's living Actor and then its dead data means a hero
					// removed while dead is still found. For example, if myHeroOnField is null and
					// myHeroOnFieldDead.HeroInstId is 12, a removal of 12 matches the next branch
					// and slot 0 takes the new values.
					if(myHeroOnField != null && myHeroOnField.InstId == _removeHeroInstId) {
						if(myHeroOnFieldDead != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，myHeroOnField == null && myHeroOnFieldDead != null");
						}
						op = 0;
						myHeroOnField = _d;
						myHeroOnFieldDead = _dDead;
					} else if(myHeroOnFieldDead != null && myHeroOnFieldDead.HeroInstId == _removeHeroInstId) {
						if(myHeroOnField != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，myHeroOnField == null && myHeroOnFieldDead != null");
						}
						op = 0;
						myHeroOnField = _d;
						myHeroOnFieldDead = _dDead;
					} else if(teammate01 != null && teammate01.InstId == _removeHeroInstId) {
						if(teammateDead01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate01 == null && teammateDead01 != null");
						}
						op = 1;
						teammate01 = _d;
						teammateDead01 = _dDead;
					} else if(teammateDead01 != null && teammateDead01.HeroInstId == _removeHeroInstId) {
						if(teammate01 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate01 == null && teammateDead01 != null");
						}
						op = 1;
						teammate01 = _d;
						teammateDead01 = _dDead;
					} else if(teammate02 != null && teammate02.InstId == _removeHeroInstId) {
						if(teammateDead02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate02 == null && teammateDead02 != null");
						}
						op = 2;
						teammate02 = _d;
						teammateDead02 = _dDead;
					} else if(teammateDead02 != null && teammateDead02.HeroInstId == _removeHeroInstId) {
						if(teammate02 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate02 == null && teammateDead02 != null");
						}
						op = 2;
						teammate02 = _d;
						teammateDead02 = _dDead;
					} else if(teammate03 != null && teammate03.InstId == _removeHeroInstId) {
						if(teammateDead03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate03 == null && teammateDead03 != null");
						}
						op = 3;
						teammate03 = _d;
						teammateDead03 = _dDead;
					} else if(teammateDead03 != null && teammateDead03.HeroInstId == _removeHeroInstId) {
						if(teammate03 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate03 == null && teammateDead03 != null");
						}
						op = 3;
						teammate03 = _d;
						teammateDead03 = _dDead;
					} else if(teammate04 != null && teammate04.InstId == _removeHeroInstId) {
						if(teammateDead04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate04 == null && teammateDead04 != null");
						}
						op = 4;
						teammate04 = _d;
						teammateDead04 = _dDead;
					} else if(teammateDead04 != null && teammateDead04.HeroInstId == _removeHeroInstId) {
						if(teammate04 != null) {
							CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，teammate04 == null && teammateDead04 != null");
						}
						op = 4;
						teammate04 = _d;
						teammateDead04 = _dDead;
					} else {
						CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero，找不到被切换的英雄");
					}

					// Listeners receive the slot plus the new values; with op -1, no slot changed.
					onSwitchHero(op, _d, _dDead);
				} else {
					CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onSwitchHero == null");
				}
			}
		};
		// doSwitchHero starts null, so this makes it the caller's switch function.
		doSwitchHero += _doSwitchHero;
		// Score handler: stores both scores before forwarding, so the properties are current even
		// when no listener is registered; only the missing listener is logged.
		_onUpdateScore += (_myS, _enemyS, _maxS)=>{
			myTeamScore = _myS;
			enemyTeamScore = _enemyS;
			if(onUpdateScore != null) {
				onUpdateScore(myTeamScore, enemyTeamScore);
			} else {
				CatDebugger.LogError("GuildWar5V5BattleBiz.GuildWar5V5BattleBiz()，onUpdateScore == null");
			}
		};
		// The argument cp is true when the holder differs from the previous one. An update that
		// repeats the same owner therefore passes false. If no listener is registered, the owner
		// is only stored.
		_onUpdateOwner += (_ownerGroup)=>{
			bool cp = !(occupyGroup == _ownerGroup);
			occupyGroup = _ownerGroup;
			if(onUpdateOwner != null) onUpdateOwner(cp);
		};
		// The arguments are whether the capturing group changed, whether it is the local group,
		// and the raw progress, for example 3 and 10 meaning three of ten steps. This event is
		// skipped when no listener is registered.
		_onSwitchingGroup += (_switchingG, _p, _pMax)=>{
			bool cp = !(switchingGroup == _switchingG);
			switchingGroup = _switchingG;
			switchingStep = _p;
			switchingStepMax = _pMax;
			if(onSwitchingGroup != null) onSwitchingGroup(cp, myGid == switchingGroup, _p, _pMax);
		};
		// This event is skipped when no listener is registered.
		_onOvertime += (_overT, _overTMax)=>{
			overTime = _overT;
			overTimeMax = _overTMax;
			if(onOverTime != null) onOverTime(overTime, overTimeMax);
		};
		// Kill messages carry no group filter and change no state here; they are only forwarded
		// unchanged.
		_onKillMsg += (_killerIsEnemy, _killerHeroId, _killer, _slain, _killCount)=>{
			if(onKillMsg != null) onKillMsg(_killerIsEnemy, _killerHeroId, _killer, _slain, _killCount);
		};

		// The flag is set before the listeners run, so IsBegin already reads true inside them.
		// onBeginFight is cleared by Clear and is skipped when no listener is registered.
		_onBeginFight += ()=>{
			begin = true;
			if(onBeginFight != null) onBeginFight();
		};
	}


	//----------------------外部接口------------------{
	public bool IsBegin {get{return begin;}}

	//复活剩余时间，如果为0则说明没有死亡
	public int MyReliveSecLeft {get{return myReliveSecLeft;}}
	//双方队伍信息分数
	public int MyGid {get{return myGid;}}
	public int MyTeamScore {get{return myTeamScore;}}
	public int EnemyTeamScore {get{return enemyTeamScore;}}
	public int OccupyGroup {get{return occupyGroup;}}
	public int SwitchingGroup {get{return switchingGroup;}}
	public int SwitchingStep {get{return switchingStep;}}
	public int SwitchingStepMax {get{return switchingStepMax;}}
	public int OverTime {get{return overTime;}}
	public int OverTimeMax {get{return overTimeMax;}}
	//己方玩家属性和英雄属性
	public bool MyPlayerOnline {get{return !(myPid == OFFLINEPID);}}
	public int MyPid {get{return myPid;}}
	public string MyPname {get{return myPname;}}
	public int MyPlv {get{return myPlv;}}
	public int MyHeroOnFieldRank {get{return myHeroOnFieldRank;}}
	public int MyHeroOnFieldLv {get{return myHeroOnFieldLv;}}
	public int MyHeroOnFieldStars {get{return myHeroOnFieldStars;}}
	public int MyHeroOnFieldPower {get{return myHeroOnFieldPower;}}
	/// <summary>
	/// Derived from the slot id alone, so a slot reads as online even while both of its hero fields
	/// are null.
	/// </summary>
	public bool Teammate01Online {get{return !(teammate01Pid == OFFLINEPID);}}
	public int Teammate01Pid {get{return teammate01Pid;}}
	public string Teammate01Pname {get{return teammate01Pname;}}
	public int Teammate01Plv {get{return teammate01Plv;}}
	public bool Teammate02Online {get{return !(teammate02Pid == OFFLINEPID);}}
	public int Teammate02Pid {get{return teammate02Pid;}}
	public string Teammate02Pname {get{return teammate02Pname;}}
	public int Teammate02Plv {get{return teammate02Plv;}}
	public bool Teammate03Online {get{return !(teammate03Pid == OFFLINEPID);}}
	public int Teammate03Pid {get{return teammate03Pid;}}
	public string Teammate03Pname {get{return teammate03Pname;}}
	public int Teammate03Plv {get{return teammate03Plv;}}
	public bool Teammate04Online {get{return !(teammate04Pid == OFFLINEPID);}}
	public int Teammate04Pid {get{return teammate04Pid;}}
	public string Teammate04Pname {get{return teammate04Pname;}}
	public int Teammate04Plv {get{return teammate04Plv;}}

	//英雄列表
	public Actor MyHeroOnField {get{return myHeroOnField;}}	//null表示已死亡，非null表示上场英雄存活
	/// <summary>
	/// Non-null while the local on-field hero is dead. The death handler sets it, and the revive,
	/// switch and DoSwitchHero paths clear or replace it.
	/// </summary>
	public NetHeroBaseData MyHeroOnFieldDead {get{return myHeroOnFieldDead;}}
	public NetHeroBaseData MyHeroOffField01 {get{return myHeroOffField01;}}
	public NetHeroBaseData MyHeroOffField02 {get{return myHeroOffField02;}}
	/// <summary>
	/// Each teammate Actor is also null when the slot is empty. Check the matching TeammateDead
	/// property or Online flag to tell a dead hero from an empty slot.
	/// </summary>
	public Actor Teammate01 {get{return teammate01;}}
	public NetHeroBaseData TeammateDead01 {get{return teammateDead01;}}
	public Actor Teammate02 {get{return teammate02;}}
	public NetHeroBaseData TeammateDead02 {get{return teammateDead02;}}
	public Actor Teammate03 {get{return teammate03;}}
	public NetHeroBaseData TeammateDead03 {get{return teammateDead03;}}
	public Actor Teammate04 {get{return teammate04;}}
	public NetHeroBaseData TeammateDead04 {get{return teammateDead04;}}
	//----------------------外部接口------------------}
	public void RegOnHeroOnFieldDeadAction(Action<int> _action) {onHeroOnFieldDead += _action;}
	public void RegOnHeroOnFieldDeformateAction(Action<int> _action) {onHeroOnFieldDeformate += _action;}
	public void RegOnHeroOnFieldResuscitateAction(Action<int> _action) {onHeroOnFieldResuscitate += _action;}
	public void RegOnPlayerOnLineAction(Action<int, Actor, NetHeroBaseData, string, int> _action) {onPlayerOnLineAction += _action;}
	public void RegOnPlayerOffLineAction(Action<int> _action) {onPlayerOffLineAction += _action;}
	/// <summary>
	/// Register these before battle events arrive: the hero and player handlers update slot state
	/// only while a listener of their kind exists.
	/// </summary>
	public void RegOnSwitchHero(Action<int, Actor, NetHeroBaseData> _action) {onSwitchHero += _action;}
	/// <summary>
	/// Active switch: passes the chosen hero instance id to the injected switch function and, when
	/// it reports back, moves the returned heroes into the local slots before running _switchOkCb.
	/// The passive onSwitchHero listeners are not called on this path. If no switch function is
	/// set, as after Clear, the request is only logged.
	/// </summary>
	public void DoSwitchHero(ushort _heroInstId, Action _switchOkCb) {
		//原来换上英雄的死亡英雄和换下英雄的死亡英雄设置为null
		//换上英雄的死亡英雄和换下英雄的死亡英雄设置为本方上场的英雄和死亡英雄数据
		//将两个英雄的数据类型发送给View层
		if(doSwitchHero != null) {
			// Unlike the group handlers, this callback writes the fields without any listener
			// check. _switchOkCb is invoked directly, so callers must pass a non-null callback.
			doSwitchHero(_heroInstId, (_netHeroOnField, _netHeroDead, _netHeroOffField)=>{
				//换上场的英雄数据
				myHeroOnField = _netHeroOnField;
				//上场英雄数据死亡数据
				myHeroOnFieldDead = _netHeroDead;
				//下场英雄数据
				if(myHeroOffField01 != null && myHeroOffField01.HeroInstId == _heroInstId) {
					// The bench slot the new hero left now holds the hero taken off. For example,
					// with bench heroes 5 and 9 and a request for 9, myHeroOffField02 is replaced
					// by the data of the hero that was on the field.
					myHeroOffField01 = _netHeroOffField;
				} else if(myHeroOffField02 != null && myHeroOffField02.HeroInstId == _heroInstId) {
					myHeroOffField02 = _netHeroOffField;
				} else {
					// Neither bench slot held the requested id, so the bench stays as it was,
					// while the on-field fields above have already changed.
					CatDebugger.LogWarning("(如为开场第一次选英雄或者只选一个英雄上场请忽略此警告)GuildWar5V5BattleBiz.DoSwitchHero._switchOkCb，netHeroOffField01.HeroInstId != _heroInstId 并且 netHeroOffField02.HeroInstId == _heroInstId");
				}
				// Runs after every field is updated, so the callback can read the new state
				// through the properties.
				_switchOkCb();
			});
		} else {
			CatDebugger.LogError("GuildWar5V5BattleBiz.DoSwitchHero，doSwitchHero == null");
		}
	}
	public void RegOnUpdateScore(Action<int, int> _action) {onUpdateScore += _action;}
	public void RegOnUpdateOwner(Action<bool> _action) {onUpdateOwner += _action;}
	public void RegOnSwitchingGroup(Action<bool, bool, int, int> _action) {onSwitchingGroup += _action;}
	public void RegOnOvertime(Action<int, int> _action) {onOverTime += _action;}
	public void RegOnKillMsg(Action<bool, int, string, string, int> _action) {onKillMsg += _action;}
	public void RegOnBeginFight(Action _action) {onBeginFight += _action;}


	//用于 副本创建时
	public void Clear() {
		// Resets the snapshot and drops listeners. The begin flag, myReliveSecLeft and the
		// handlers attached in the constructor are left as they are.
		CatDebugger.Log("<color=yellow>GuildWar5V5BattleBiz.Clear()</color>");
		SceneCenterGo = null;

		// With myGid set to -1, group checks in later events match only a group id of -1. Listener
		// delegates are nulled below, so any event that still arrives is logged as an error, or
		// skipped in the handlers that do not log.
		myGid = -1;
		myTeamScore = 0;
		enemyTeamScore = 0;
		occupyGroup = 0;
		switchingGroup = 0;
		switchingStep = 0;
		switchingStepMax = 0;
		overTime = 0;
		overTimeMax = 0;

		myPid = -1;
		// Names become empty strings here and levels become 0, whereas the offline handler leaves
		// names null and levels -1. Code reading an empty slot can therefore see either pair of
		// values.
		myPname = string.Empty;
		myPlv = 0;
		myHeroOnFieldRank = 0;
		myHeroOnFieldLv = 0;
		myHeroOnFieldStars = 0;
		myHeroOnFieldPower = 0;
		teammate01Pid = -1;
		teammate01Pname = string.Empty;
		teammate01Plv = 0;
		teammate02Pid = -1;
		teammate02Pname = string.Empty;
		teammate02Plv = 0;
		teammate03Pid = -1;
		teammate03Pname = string.Empty;
		teammate03Plv = 0;
		teammate04Pid = -1;
		teammate04Pname = string.Empty;
		teammate04Plv = 0;

		myHeroOnField = null;
		myHeroOnFieldDead = null;
		myHeroOffField01 = null;
		myHeroOffField02 = null;
		teammate01 = null;
		teammateDead01 = null;
		teammate02 = null;
		teammateDead02 = null;
		teammate03 = null;
		teammateDead03 = null;
		teammate04 = null;
		teammateDead04 = null;

		onHeroOnFieldDead = null;
		onHeroOnFieldDeformate = null;
		onHeroOnFieldResuscitate = null;
		onPlayerOnLineAction = null;
		onPlayerOffLineAction = null;
		onSwitchHero = null;
		// With doSwitchHero null, a later DoSwitchHero call only logs an error, and its callback
		// never runs.
		doSwitchHero = null;
		onUpdateScore = null;
		onUpdateOwner = null;
		onSwitchingGroup = null;
		onOverTime = null;
		onKillMsg = null;
		onBeginFight = null;
	}
}
