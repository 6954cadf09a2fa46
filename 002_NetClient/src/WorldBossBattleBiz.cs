/*
 * Tracks one world boss battle for the local player: the running damage total, the cheer-up count,
 * three front-slot heroes with their death records, a queue of reserve heroes, and which slot
 * holds the leader. The constructor attaches lambdas to caller-supplied ref delegates, so outside
 * death, transform, leader and damage events update this state and then forward to listeners added
 * through the Reg methods. A front-slot death pulls the first reserve into that slot. Listeners
 * should be registered before events fire, because the forwarding calls invoke them without null
 * checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class
WorldBossBattleBiz : CatBizBase
{
	private long totalDemage;
	private int totalCheerUpTimes;
	/// <summary>
	/// Slot number 1 to 3 of the leader, or -1 after a leader notification names a hero outside the
	/// three slots.
	/// </summary>
	private int leaderIdx;

	private Actor hero01;
	/// <summary>
	/// Death record for slot 1; set when hero01 dies and cleared again when a reserve fills the
	/// slot.
	/// </summary>
	private NetHeroBaseData heroDead01;

	private Actor hero02;
	private NetHeroBaseData heroDead02;

	private Actor hero03;
	private NetHeroBaseData heroDead03;

	/// <summary>
	/// Reserve heroes in order; index 0 is the next to fill a freed front slot.
	/// </summary>
	private List<Actor> otherHeros;

	private Action onCheerUp;
	private Action<NetHeroBaseData> onHeroDead;
	private Action<Actor, bool, int> onSetHeroInTop3;
	private Action<Actor, bool> onHeroDeformate;
	private Action<ushort> onSwitchLeader;
	/// <summary>
	/// Outgoing request channel, unlike onSwitchLeader, which only receives notifications.
	/// </summary>
	private Action<ushort, Action<Actor, Actor>> doSwitchLeader;
	private Action onUpdateDemage;

	public
	WorldBossBattleBiz( long _totalDemage, int _totalCheerUpTimes, int _leaderIdx,
	                    Actor _hero01, NetHeroBaseData _heroDead01,
	                    Actor _hero02, NetHeroBaseData _heroDead02,
	                    Actor _hero03, NetHeroBaseData _heroDead03,
	                    List<Actor> _otherHeros,
	                    ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead,
	                    ref Action<int, bool, Actor, bool> _onHeroDeformate,
	                    ref Action<ushort> _onSwitchLeader,
	                    Action<ushort, Action<Actor, Actor>> _doSwitchLeader,
	                    ref Action<long> _onUpdateDemage )
	{
		CatDebugger.Log( "<color=blue>WorldBossBattleBiz.WorldBossBattleBiz(...)</color>" );

		totalDemage      = _totalDemage;
		totalCheerUpTimes= _totalCheerUpTimes;
		leaderIdx        = _leaderIdx;

		hero01           = _hero01;
		heroDead01       = _heroDead01;

		hero02           = _hero02;
		heroDead02       = _heroDead02;

		hero03           = _hero03;
		heroDead03       = _heroDead03;

		otherHeros       = _otherHeros;

		// Only the local player's deaths count, and slots are matched by instance id in order 1 to
		// 3. Example: hero02 dies with reserves [A, B]; listeners get onHeroDead, then hero02
		// becomes A, heroDead02 is cleared, onSetHeroInTop3(A, false, 2) fires, and the reserves
		// become [B]. With no reserves the slot stays null and heroDead02 keeps the record.
		_onHeroDead += ( _group, _isMyPlayer, _d, _isLeader ) =>
		{
			if( false == _isMyPlayer )
				return;
			
			if( null != hero01 && hero01.InstId == _d.HeroInstId )
			{
				hero01 = null;
				heroDead01 = _d;

				onHeroDead( _d );

				if( 0 < otherHeros.Count )
				{
					var actr = otherHeros[0];

					otherHeros.RemoveAt( 0 );
					
					hero01 = actr;
					heroDead01 = null;

					onSetHeroInTop3( hero01, false, 1 );
				}
			}
			else if( null != hero02 && hero02.InstId == _d.HeroInstId )
			{
				hero02 = null;
				heroDead02 = _d;

				onHeroDead( _d );

				if( 0 < otherHeros.Count )
				{
					var actr = otherHeros[0];
					
					otherHeros.RemoveAt( 0 );
					
					hero02 = actr;
					heroDead02 = null;
					
					onSetHeroInTop3( hero02, false, 2 );
				}
			}
			else if( null != hero03 && hero03.InstId == _d.HeroInstId )
			{
				hero03 = null;
				heroDead03 = _d;
				
				onHeroDead( _d );

				if( 0 < otherHeros.Count )
				{
					var actr = otherHeros[0];
					
					otherHeros.RemoveAt( 0 );
					
					hero03 = actr;
					heroDead03 = null;
					
					onSetHeroInTop3( hero03, false, 3 );
				}
			}
			else // Not in top 3
			{
				int foundIdx = -1;

				// The loop keeps the last matching index; a dead reserve is removed without
				// notifying any listener.
				for( int i=0; i<otherHeros.Count; ++i )
				{
					if( otherHeros[i].InstId == _d.HeroInstId )
						foundIdx = i;
				}
					
				if( foundIdx != -1 )
					otherHeros.RemoveAt( foundIdx );
				else
					CatDebugger.LogError( string.Empty );
			}
		};

		// No local-player check here; the incoming Actor replaces the stored one with the same
		// InstId, so later reads see the transformed object. Reserves are replaced in place
		// without notification.
		_onHeroDeformate += ( _group, _isMyPlayer, _d, _isLeader ) =>
		{
			if( null != hero01 && hero01.InstId == _d.InstId )
			{
				hero01 = _d;
				onHeroDeformate( _d, _isLeader );
			}
			else if( null != hero02 && hero02.InstId == _d.InstId )
			{
				hero02 = _d;
				onHeroDeformate( _d, _isLeader );
			}
			else if( null != hero03 && hero03.InstId == _d.InstId )
			{
				hero03 = _d;
				onHeroDeformate( _d, _isLeader );
			}
			else // Not in top 3
			{
				int foundIdx = -1;
			
				for( int i=0; i<otherHeros.Count; ++i )
				{
					if( otherHeros[i].InstId == _d.InstId )
						foundIdx = i;
				}
				
				if( foundIdx != -1 )
					otherHeros[foundIdx] = _d;
				else
					CatDebugger.LogError( string.Empty );
			}
		};

		// A new leader outside the three slots sets leaderIdx to -1 and skips onSwitchLeader.
		_onSwitchLeader += ( _newLeaderId ) =>
		{
			if( null != hero01 && hero01.InstId == _newLeaderId )
			{
				leaderIdx = 1;
				onSwitchLeader( _newLeaderId );
			}
			else if( null != hero02 && hero02.InstId == _newLeaderId )
			{
				leaderIdx = 2;
				onSwitchLeader( _newLeaderId );
			}
			else if( null != hero03 && hero03.InstId == _newLeaderId )
			{
				leaderIdx = 3;
				onSwitchLeader( _newLeaderId );
			}
			else
			{
				leaderIdx = -1;
				CatDebugger.Log( string.Empty );
			}
		};

		this.doSwitchLeader += _doSwitchLeader;

		// Math.Abs makes every update add, so updates of -500 and 300 raise the total by 800.
		_onUpdateDemage += ( _demage ) =>
		{
			totalDemage += Math.Abs( _demage );
			onUpdateDemage();
		};
	}

	public long
	TotalDemage
	{
		get{ return totalDemage; }
	}
	public int
	TotalCheerUpTimes
	{
		get{ return totalCheerUpTimes; }
		// onCheerUp fires on every assignment, even when the value does not change.
		set
		{
			totalCheerUpTimes = value;

			if( null != onCheerUp )
				onCheerUp();
		}
	}
	public int
	LeaderHeroIdx
	{
		get{ return leaderIdx; }
	}
	public Actor
	Hero01
	{
		get{ return hero01; }
	}
	public NetHeroBaseData
	HeroDead01
	{
		get{ return heroDead01; }
	}
	public Actor
	Hero02
	{
		get{ return hero02; }
	}
	public NetHeroBaseData
	HeroDead02
	{
		get{ return heroDead02; }
	}
	public Actor
	Hero03
	{
		get{ return hero03; }
	}
	public NetHeroBaseData
	HeroDead03
	{
		get{ return heroDead03; }
	}

	// Regist on Action
	public
	void RegOnCheerUp( Action _action )
	{
		onCheerUp += _action;
	}
	public
	void RegOnTop3HeroDead( Action<NetHeroBaseData> _action )
	{
		onHeroDead += _action;
	}
	public
	void RegOnSetHeroInTop3Action( Action<Actor, bool, int> _action )
	{
		onSetHeroInTop3 += _action;
	}
	public
	void RegOnHeroDeformateAction( Action<Actor, bool> _action )
	{
		onHeroDeformate += _action;
	}
	public
	void RegOnSwitchLeader( Action<ushort> _action )
	{
		onSwitchLeader += _action;
	}
	public
	void RegOnUpdateDemage( Action _action )
	{
		onUpdateDemage += _action;
	}

	public
	void DoSwitchLeader( ushort _heroInstId, Action<Actor, Actor> _switchOkCb )
	{
		if( null != doSwitchLeader )
		{
			// leaderIdx is updated before _switchOkCb runs, so the callback sees the new slot; if
			// the new leader is in no slot, leaderIdx keeps its old value instead of becoming -1.
			doSwitchLeader( _heroInstId, ( _newLeader, _oldLeader ) =>
			{
				if( null != hero01 && hero01.InstId == _newLeader.InstId )
					leaderIdx = 1;
				else if( null != hero02 && hero02.InstId == _newLeader.InstId )
					leaderIdx = 2;
				else if( null != hero03 && hero03.InstId == _newLeader.InstId )
					leaderIdx = 3;

				_switchOkCb( _newLeader, _oldLeader );
			});
		}
		else
			CatDebugger.LogError( "WorldBossBattleBiz.DoSwitchLeader，doSwitchLeader == null" );
	}

	/// <summary>
	/// Only logs; every field and delegate subscription stays as it was.
	/// </summary>
	public
	void Clear()
	{
		CatDebugger.Log( "<color=yellow>WorldBossBattleBiz.Clear()</color>" );
	}
}
