/*
 * Client-side model for the UGC war mode. It caches the player's own attack and defend forms,
 * opponents' defend forms by base id, and fight records by serial number, and it exchanges them
 * with the server through LogicSession. Each Request method builds an outgoing body, stores the
 * caller's Action in a field kept for that request type, and sends the body; the matching private
 * callback switches on the reply code, updates the caches (several from the body that was sent)
 * and then invokes the stored Action. Init must run before anything touches the dictionaries, and
 * ParseServerInfo must run before the player's own forms are read or saved. Board cells are held
 * as one index, x * MAP_COLUMN + z, and are split into x and z for the wire. Station and defend
 * replies also clear hero assignments on the player's resource islands held by WorldMapModel.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

//持久化基本单元-UGC对战模块
public class UGCWarModel : IPersistent
{
	#region 定义部分

	//上阵地图行列
	public const int MAP_COLUMN = 11;
	/// <summary>
	/// Both sides are 11, so the 121 cell indices run from 0 to 120. Some encodes use MAP_ROW as
	/// the modulus where others use MAP_COLUMN; because the two values are equal, the results
	/// match.
	/// </summary>
	public const int MAP_ROW = 11;

	//数据集
	private UGCDefendForm myDefendForm;
	/// <summary>
	/// Own forms are replaced as whole objects by ParseServerInfo and by save replies. Their
	/// getters hand out copies, so callers can edit a copy without touching the cache.
	/// </summary>
	private UGCAttackForm myAttackForm;
	/// <summary>
	/// Returned as-is by GetMyBattleProperty.
	/// </summary>
	private UGCBattleProperty myBattleProperty;
	/// <summary>
	/// Filled only by QueryOpponentDefendFormCallBack, with one entry per base id; a later query
	/// for the same base overwrites the entry.
	/// </summary>
	private Dictionary<int, UGCDefendForm> opponentDefendFormDict;
	/// <summary>
	/// Read only through TryGetOpponentBattleProperty.
	/// </summary>
	private Dictionary<int, UGCBattleProperty> opponentBattlePropertyDict;
	/// <summary>
	/// Rebuilt from scratch by QueryFightRecordsCallBack and keyed by record sn. The read and
	/// reward replies update entries in place.
	/// </summary>
	private Dictionary<int, UGCRecord> ugcRecordDict;

	//消息回调
	private System.Action<bool> staionHeroCallBack;
	/// <summary>
	/// Each request type has one callback slot, so a second request of the same type sent before
	/// the first reply replaces the earlier Action. The first reply then reaches the newer caller.
	/// </summary>
	private System.Action<bool> saveAttackFromCallBack;
	private System.Action<bool> saveDefendFromCallBack;
	/// <summary>
	/// This slot is not cleared after use, and RequestAttackBaseIsland's refetch overwrites it with
	/// null.
	/// </summary>
	private System.Action<bool> queryOppoentDefendFormCallBack;
	private System.Action<bool> attackResIslandCallBack;
	private System.Action<bool> attackBaseIslandCallBack;
	private System.Action<bool> queryRecordsCallBack;
	private System.Action<bool> readRecordCallBack;
	private System.Action<bool> getRecordResourceCallBack;
	/// <summary>
	/// This is the only callback that also receives data: the rank form built from the reply, or
	/// null on failure.
	/// </summary>
	private System.Action<bool,UGCDefendForm> queryRankDefendFormCallBack;

	//Model引用
	private UGCCultivateModel m_CultivateModel;
	/// <summary>
	/// The UGCCultivateModel is looked up once on first use and then reused; it supplies the
	/// current monster and trap card data.
	/// </summary>
	private UGCCultivateModel cultivateModel
	{
		get { return m_CultivateModel ?? (m_CultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>()); }
	}

	/// <summary>
	/// This handler type is raised by NewRecordEvent when a push arrives and again after the
	/// records are reloaded.
	/// </summary>
	public delegate void UGCWarModelHandler ();
	/// <summary>
	/// The int passed is the sn of the record whose reward was just received.
	/// </summary>
	public delegate void UGCWarModelHandler2 (int _value);
	public event UGCWarModelHandler NewRecordEvent;
	public event UGCWarModelHandler2 RecordRewardReceiveEvent;
	/// <summary>
	/// Set to true by the new-record push and back to false once QueryFightRecordsCallBack reloads
	/// the list.
	/// </summary>
	private bool m_NewRecord = false;
	public bool newRecord
	{
		get { return m_NewRecord;}
		set{ m_NewRecord = value;}
	}

	#endregion

	#region 接口函数

	//持久化初始化
	public void Init()
	{
		// The dictionaries exist only after Init. TryGetOpponentList returns false before that,
		// while the other lookups would throw.
		this.opponentDefendFormDict = new Dictionary<int, UGCDefendForm>();
		this.opponentBattlePropertyDict = new Dictionary<int, UGCBattleProperty>();
		this.ugcRecordDict = new Dictionary<int, UGCRecord> ();

		// Each UgcAddNewRecordNotify push raises the new-record flag. Unit must be called to
		// remove the handler.
		NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.UgcAddNewRecordNotify, this.OnUpdateRecordNotify);
	}


	/// <summary>
	/// Unregisters the same method group that Init registered, so the push stops reaching this
	/// instance.
	/// </summary>
	public void Unit()
	{
		NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.UgcAddNewRecordNotify, this.OnUpdateRecordNotify);
	}

	//解析服务器信息
	public void ParseServerInfo(UgcAttackForm _serverUGCAttackform, UgcDefendForm _serverUGCDefendForm)
	{
		// Both forms are rebuilt from the server structures. Later saves update these objects in
		// place or replace them.
		this.myAttackForm = new UGCAttackForm(_serverUGCAttackform);
		this.myDefendForm = new UGCDefendForm(_serverUGCDefendForm);
	}

	//获取我的防守阵容
	public UGCDefendForm GetMyDefendForm()
	{
		// Works on a copy, so the substitutions below never change the cached form. Precondition:
		// ParseServerInfo has run, because myDefendForm is dereferenced without a check.
		UGCDefendForm form = this.myDefendForm.Copy ();
		UGCCombatMartix combatMartix = null;
		// Walks every wave and every monster group. Each group whose monster id is known to the
		// cultivate model gets the current monster data, for example an upgraded level.
		for (int i = 0; i < form.combatMartixSet.Count; i++) 
		{
			combatMartix = form.combatMartixSet [i];
			for (int j = 0; j < combatMartix.monsterGroupSet.Count; j++) 
			{
				UGCCultivateModel model = this.cultivateModel;
				UGCMonsterGroup monsterGroup = combatMartix.monsterGroupSet [j];
				UGCMonster monster;

				// If the lookup fails, the group keeps the monster stored in the form.
				if (model.TryGetMonster (monsterGroup.monster.id, out monster)) 
				{
					// The group is written back by index after SetMonster, so the list holds the
					// value that SetMonster returns.
					combatMartix.monsterGroupSet[j] = combatMartix.monsterGroupSet[j].SetMonster(monster);
				}
			}
		}

		//获取最新守卫
		if(form.hero.heroId > 0)
		{
			// A stationed hero is rebuilt from the hero module's live data, keeping only the cell
			// index and id from the cache.
			HeroModule.BoHeroInfoStruct heroInfo = HeroModule.BizHero.GetBoHeroData (form.hero.heroId);
			UGCStationHero hero = new UGCStationHero(form.hero.index, form.hero.heroId);

			hero .level = heroInfo.level;
			hero.rankLevel = heroInfo.rankLevel;
			hero.starLevel = heroInfo.starLevel;
			hero.breakLevel = heroInfo.breakLevel;
			form.hero = hero;
		}
		else
		{
			// A hero id of 0 or below means no hero, so an empty UGCStationHero is returned
			// instead of the cached one.
			form.hero = new UGCStationHero();
		}


		return form;
	}

	//获取我驻守的英雄
	public int GetMyDefendStationHero()
	{
		// Unlike the other getters, this one tolerates a missing own defend form and reports hero
		// id 0.
		return this.myDefendForm != null ? this.myDefendForm.hero.heroId : 0;
	}

	//获取我的进攻阵容
	public UGCAttackForm GetMyAttackForm()
	{
		// Precondition: ParseServerInfo has run; otherwise myAttackForm is null and Copy throws.
		return this.myAttackForm.Copy();
	}

	//获取我的战力
	public UGCBattleProperty GetMyBattleProperty()
	{
		return this.myBattleProperty;
	}

	//获取对手列表
	public bool TryGetOpponentList(out List<int> _opponentList)
	{
		// The dictionary is null only before Init.
		if(this.opponentDefendFormDict == null)
		{
			_opponentList = null;
			return false;
		}

		// The list holds a snapshot of the cached base ids, so later queries do not change a list
		// the caller already holds.
		_opponentList = new List<int>(this.opponentDefendFormDict.Keys);
		return true;
	}

	//获取对手防守缓存(没有返回false)
	public bool TryGetOpponentDefendForm (int _baseId, out UGCDefendForm _form)
	{
		// Reports only cached data. A miss means RequestQueryOpponentDefendForm has not yet
		// succeeded for that base.
		return this.opponentDefendFormDict.TryGetValue(_baseId, out _form);
	}

	//请求查询对手防守阵容
	public void RequestQueryOpponentDefendForm(int _baseId,System.Action<bool> _callBack)
	{
		this.queryOppoentDefendFormCallBack = _callBack;
		NetClient.UgcQueryBaseIslandDetail outBody = new NetClient.UgcQueryBaseIslandDetail();
		// The base id goes out as a byte; values above 255 keep only their low 8 bits.
		outBody._base_id = (byte)_baseId;
		NetClient.ProtoSend send = new NetClient.ProtoSend(NetClient.OutCodes.UgcQueryBaseIslandDetail,NetClient.MessageType.Request, 122, outBody,true);
		// The reply is handled by QueryOpponentDefendFormCallBack, which reads the base id back
		// from this sent body.
		NetClient.LogicSession.Instance.Send(send, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.QueryOpponentDefendFormCallBack), false);
	}

	//请求查询对手防守阵容-回调
	void QueryOpponentDefendFormCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
		// On success the reply form is cached under the base id taken from the request, because
		// the cache key does not come from the reply.
		case NetClient.InCodes.UgcQueryBaseIslandDetailOk:
		{
			NetClient.UgcQueryBaseIslandDetailOk inBody = new NetClient.UgcQueryBaseIslandDetailOk ();
			_callBack.UnPack<NetClient.UgcQueryBaseIslandDetailOk> (inBody);

			NetClient.UgcQueryBaseIslandDetail outBody = _send.ProtoBody as NetClient.UgcQueryBaseIslandDetail;
			// The cache entry is written before the callback runs, so the callback can read it at
			// once with TryGetOpponentDefendForm.
			this.opponentDefendFormDict [outBody._base_id] = new UGCDefendForm(inBody._oppo_defender_form);

			if(this.queryOppoentDefendFormCallBack != null)
				this.queryOppoentDefendFormCallBack(true);

			break;
		}
		// No other reply code reaches the caller; the callback is kept and not cleared.
		case NetClient.InCodes.OpNg:
			if(this.queryOppoentDefendFormCallBack != null)
				this.queryOppoentDefendFormCallBack(false);
			break;
		}
	}

	//获取对手战力
	public bool TryGetOpponentBattleProperty(int _playerId, out UGCBattleProperty _property)
	{
		return this.opponentBattlePropertyDict.TryGetValue(_playerId, out _property);
	}

	//请求保存攻击阵容
	public void RequestSaveAttackForm(UGCAttackForm _form, System.Action<bool> _callBack)
	{
		// The attack form sends only monster card ids from the form. Hero ids come from the UGC
		// attacker battle team, not from _form.
		NetClient.UgcSetAttackerForm2 outBody = new NetClient.UgcSetAttackerForm2 ();
		UGCMonster monster;
		int monsterIndex;
		for(monsterIndex = 0; monsterIndex < _form.monsterSet.Count; monsterIndex++)
		{
			monster = _form.monsterSet[monsterIndex];
			// Monster ids are cast to byte, so they must be below 256.
			outBody._form._monsters.Add((byte)monster.id);
		}

		//英雄id来自出战队伍
		BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
		// Each hero id in the attacker team is sent as a ushort, in team order.
		for(int i = 0; i < teamBiz.HeroList.Count; i++)
		{
			outBody._form._hero_ids.Add((ushort)teamBiz.HeroList[i]);
		}

		// The callback is stored only after the body is fully built.
		this.saveAttackFromCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcSetAttackerForm2,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.SaveAttackFormCallBack), false);
	}

	//请求保存攻击阵容-回调
	void SaveAttackFormCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
			{
				NetClient.UgcSetAttackerForm2 outBody = _send.ProtoBody as NetClient.UgcSetAttackerForm2;
				// The cached attack form is rebuilt from the body that was sent, so what the
				// player saved becomes the new state without a second query.
				this.myAttackForm = new UGCAttackForm (outBody._form);

				if(this.saveAttackFromCallBack != null)
				{
					this.saveAttackFromCallBack(true);
					// The callback is cleared after it runs, so a late duplicate reply cannot call
					// it again.
					this.saveAttackFromCallBack = null;
				}
			}
			break;
			case NetClient.InCodes.OpNg:
				CatDebugger.LogError("UGCWarModel.SaveAttackFormCallBack() => 服务端返回OpNg");
				break;
			case NetClient.InCodes.OpNg2:
				CatDebugger.LogError("UGCWarModel.SaveAttackFormCallBack() => 服务端返回OpNg2");
				break;
		}
	}

	//请求守卫地块
	public void ReqeustStationHero(int _baseId, UGCStationHero _hero, System.Action<bool> _callBack)
	{
		// With hero id 0 the request removes the hero from the base; otherwise the hero is placed
		// at a cell.
		NetClient.UgcUpdateResIslandGarrisonInfo outBody = new NetClient.UgcUpdateResIslandGarrisonInfo ();
		outBody._hero_id = (ushort)_hero.heroId;
		outBody._base_id = (byte)_baseId;

		// An empty hero is sent with cell 0,0. The reply handler then clears the island instead of
		// reading a position.
		if(_hero.heroId <= 0)
		{
			outBody._x = 0;
			outBody._z = 0;
		}
		else
		{
			// Splits the cell index into row and column; for example, index 25 gives _x = 25 / 11
			// = 2 and _z = 25 % 11 = 3.
			outBody._x = (byte)(_hero.index / UGCWarModel.MAP_COLUMN);
			outBody._z = (byte)(_hero.index % UGCWarModel.MAP_COLUMN);
		}

		this.staionHeroCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcUpdateResIslandGarrisonInfo,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.StationHeroCallBack), false);
	}

	//请求守卫地块-回调
	void StationHeroCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		// On success three things happen in order: the hero is taken off the base defend form,
		// then off every own resource island, then placed on the target island. After this the
		// hero sits in one place only.
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
			{
				NetClient.UgcUpdateResIslandGarrisonInfo outBody = _send.ProtoBody as NetClient.UgcUpdateResIslandGarrisonInfo;

				// A hero that now guards a resource island is no longer the base defender.
				if(this.myDefendForm.hero.heroId == outBody._hero_id)
					this.myDefendForm.hero = new UGCStationHero();

				// WorldMapModel holds the island state that the map shows. Only islands of type
				// UgcResIsland that belong to the player are checked.
				WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
				List<int> islandKeyList = worldMapModel.GetUGCIslandKeyList();
				WorldMapModel.UGCIsland universalIsland;
				for(int i = 0; i < islandKeyList.Count; i++)
				{
					if(worldMapModel.TryGetUGCIslandInfo(islandKeyList[i], out universalIsland))
					{
						if(universalIsland.islandType == WorldMapModel.IslandType.UgcResIsland)
						{
							WorldMapModel.UgcResIslandInfo resIsland = universalIsland as WorldMapModel.UgcResIslandInfo;
							if(resIsland.belongType == WorldMapModel.IslandBelongType.Myself)
							{
								if(resIsland != null && resIsland.heroId == outBody._hero_id)
									resIsland.SetStationHero(new UGCStationHero());
							}
						}
					}
				}

				// Afterwards the target island gets either an empty hero or a hero built from the
				// live hero data.
				if(worldMapModel.TryGetUGCIslandInfo(outBody._base_id, out universalIsland))
				{
					WorldMapModel.UgcResIslandInfo resIsland = universalIsland as WorldMapModel.UgcResIslandInfo;
					if(outBody._hero_id == 0)
					{
						resIsland.SetStationHero(new UGCStationHero());
					}
					else
					{
						HeroModule.BoHeroInfoStruct boHeroInfo = HeroModule.BizHero.GetBoHeroData(outBody._hero_id);
						UGCStationHero hero = new UGCStationHero();
						// Rebuilds the cell index from the sent coordinates; _x = 2 and _z = 3
						// give 2 * 11 + 3 = 25, the index that was split in the request.
						hero.index = outBody._x * UGCWarModel.MAP_COLUMN + outBody._z;
						hero.heroId = outBody._hero_id;
						hero.breakLevel = boHeroInfo.breakLevel;
						hero.rankLevel = boHeroInfo.rankLevel;
						hero.starLevel = boHeroInfo.starLevel;
						hero.starPhase = boHeroInfo.phase;
						hero.level = boHeroInfo.level;
						resIsland.SetStationHero(hero);
					}
				}

				// The caller is told only after every island has been updated.
				if(staionHeroCallBack != null)
					staionHeroCallBack(true);

				break;
			}
			case NetClient.InCodes.OpNg:
				if(staionHeroCallBack != null)
					staionHeroCallBack(false);

				break;
		}
	}

	//请求保存防守阵容
	public void RequestSaveDefendForm(UGCDefendForm _form, System.Action<bool> _callBack)
	{
		// This request carries the defend hero, terrain tiles and traps. Monster waves are saved
		// separately by RequestSaveDefendMonsterForm.
		NetClient.UgcSetDefendTrapForm outBody = new NetClient.UgcSetDefendTrapForm ();

		//英雄
		if(_form.hero.heroId > 0)
		{
			// With no hero, the hero fields are not set here.
			outBody._hero_id = (ushort)_form.hero.heroId;
			outBody._hero_x = (byte)(_form.hero.index / UGCWarModel.MAP_COLUMN);
			// Uses MAP_ROW as the modulus. Because MAP_ROW equals MAP_COLUMN, index 25 still gives
			// x = 2 and z = 3.
			outBody._hero_z = (byte)(_form.hero.index % UGCWarModel.MAP_ROW);
		}

		//地块
		int positionX;
		int positionZ;
		NetClient.UgcTerrainTile terrainInfo;
		// Each terrain index is split into x and z and given a one-based serial in list order, so
		// the first tile gets serial 1.
		for(int i = 0; i < _form.terrainSet.Count; i++)
		{
			positionX =  _form.terrainSet [i] / UGCWarModel.MAP_COLUMN;
			positionZ =  _form.terrainSet [i] % UGCWarModel.MAP_ROW;
			terrainInfo = new UgcTerrainTile ();
			// The serial is cast to byte, so up to 255 tiles keep distinct serials.
			terrainInfo._serial = (byte)(i + 1);
			terrainInfo._x = (byte)positionX;
			terrainInfo._z = (byte)positionZ;
			outBody._terrain_tile_set.Add (terrainInfo);
		}

		//机关
		NetClient.UgcTrapFormInfo trapInfo;
		// Traps carry their own x and z as ushort, not a cell index, plus the trap card id as a
		// byte.
		for(int i = 0; i < _form.tileSet.Count; i++)
		{
			trapInfo = new UgcTrapFormInfo();
			trapInfo._card_id = (byte)_form.tileSet[i].tile.id;
			trapInfo._x = (ushort)_form.tileSet[i].x;
			trapInfo._z = (ushort)_form.tileSet[i].z;

			outBody._trap_set.Add(trapInfo);
		}

		this.saveDefendFromCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcSetDefendTrapForm,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.SaveDefendTrapFormCallBack), false);
	}

	//请求保存防守阵容-回调
	void SaveDefendTrapFormCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
			{
				// Terrain and traps are cleared and then refilled from the body that was sent, so
				// the cache mirrors exactly what the server accepted.
				this.myDefendForm.terrainSet.Clear();
				this.myDefendForm.tileSet.Clear();

				NetClient.UgcSetDefendTrapForm outBody = _send.ProtoBody as NetClient.UgcSetDefendTrapForm;
				// The hero cell is rebuilt from the sent hero_x and hero_z, for example 2 * 11 + 3
				// = 25.
				this.myDefendForm.hero = new UGCStationHero(outBody._hero_x * UGCWarModel.MAP_COLUMN + outBody._hero_z, outBody._hero_id);

				byte index;
				NetClient.UgcTerrainTile terrainTile;
				for(int i = 0; i < outBody._terrain_tile_set.Count; i++)
				{
					terrainTile = outBody._terrain_tile_set[i];
					// Terrain indices are stored as bytes; the largest, 10 * 11 + 10 = 120, fits.
					index = (byte)(terrainTile._x * UGCWarModel.MAP_COLUMN + terrainTile._z);
					this.myDefendForm.terrainSet.Add(index);
				}

				UGCTileGridData gridData;
				NetClient.UgcTrapFormInfo trapInfo;
				for(int i = 0; i < outBody._trap_set.Count; i++)
				{
					trapInfo = outBody._trap_set[i];
					UGCTile tile;
					// A trap whose card id the cultivate model does not know is dropped from the
					// cache without a log entry.
					if(this.cultivateModel.TryGetTile(trapInfo._card_id, out tile))
					{
						gridData = new UGCTileGridData(trapInfo._x, trapInfo._z, tile);
						this.myDefendForm.tileSet.Add (gridData);
					}
				}

				//刷新地块
				WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
				// The new base defender is removed from any of the player's resource islands, so
				// one hero is never stationed in two places.
				List<int> islandKeyList = worldMapModel.GetUGCIslandKeyList();
				WorldMapModel.UGCIsland universalIsland;
				for(int i = 0; i < islandKeyList.Count; i++)
				{
					if(worldMapModel.TryGetUGCIslandInfo(islandKeyList[i], out universalIsland))
					{
						if(universalIsland.islandType == WorldMapModel.IslandType.UgcResIsland)
						{
							WorldMapModel.UgcResIslandInfo resIsland = universalIsland as WorldMapModel.UgcResIslandInfo;
							if(resIsland.belongType == WorldMapModel.IslandBelongType.Myself)
							{
								if(resIsland != null && resIsland.heroId == this.myDefendForm.hero.heroId)
									resIsland.SetStationHero(new UGCStationHero());
							}
						}
					}
				}

				// The caller runs after both caches are consistent and is then cleared. Both
				// failure codes below also report false and clear it.
				if(this.saveDefendFromCallBack != null)
				{
					this.saveDefendFromCallBack(true);
					this.saveDefendFromCallBack = null;
				}

				break;
			}
			case NetClient.InCodes.OpNg:
				CatDebugger.Log("UGCWarModel.SaveDefendMonsterFormCallBack() => 服务端返回OpNg");

				if(this.saveDefendFromCallBack != null)
				{
					this.saveDefendFromCallBack(false);
					this.saveDefendFromCallBack = null;
				}

				break;
			case NetClient.InCodes.OpNg2:
				CatDebugger.Log("UGCWarModel.SaveDefendMonsterFormCallBack() => 服务端返回OpNg2");

				if(this.saveDefendFromCallBack != null)
				{
					this.saveDefendFromCallBack(false);
					this.saveDefendFromCallBack = null;
				}

				break;
		}
	}

	//请求保存怪物防守阵容
	public void RequestSaveDefendMonsterForm(UGCDefendForm _form, System.Action<bool> _callBack)
	{
		// Sends the candidate card ids and the waves. Each wave lists its monster cards with a
		// count.
		NetClient.UgcSetDefendMonsterForm outBody = new NetClient.UgcSetDefendMonsterForm ();

		//候选怪物
		UGCMonster monster;
		// Candidate cards are sent in list order as byte ids.
		for(int i = 0; i < _form.candidateMonster.Count; i++)
		{
			monster = _form.candidateMonster[i];
			outBody._card_ids.Add((byte)monster.id);
		}

		//上阵怪物
		NetClient.UgcBeastTide beastTide;
		UGCCombatMartix combatMartix;
		UGCMonsterGroup monsterGroup;
		NetClient.UgcFormCardInfo monsterFormInfo;
		for(byte i = 0; i < _form.combatMartixSet.Count; i++)
		{
			beastTide = new UgcBeastTide ();
			// Wave numbers are one-based, so the first entry of combatMartixSet goes out as wave
			// 1.
			beastTide._wave = (byte)(i + 1);

			combatMartix = _form.combatMartixSet [i];
			for(int j = 0; j < combatMartix.monsterGroupSet.Count;j++)
			{
				monsterGroup = combatMartix.monsterGroupSet[j];
				monsterFormInfo = new UgcFormCardInfo ();
				monsterFormInfo._card_id = (byte)monsterGroup.monster.id;
				// A group count above 255 keeps only its low 8 bits once cast to byte.
				monsterFormInfo._num = (byte)monsterGroup.count;
				beastTide._monsters.Add(monsterFormInfo);
			}

			outBody._beast_tides.Add(beastTide);
		}

		this.saveDefendFromCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcSetDefendMonsterForm,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.SaveDefendMonsterFormCallBack), false);
	}

	//请求保存怪物防守阵容-回调
	void SaveDefendMonsterFormCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
			{
				// This fetches UGCCultivateModel directly into a local that shadows the cached
				// property.
				UGCCultivateModel cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
				NetClient.UgcSetDefendMonsterForm outBody = _send.ProtoBody as NetClient.UgcSetDefendMonsterForm;
				// Candidates and waves are cleared and then rebuilt from the sent body. Terrain,
				// traps and the hero are not touched.
				this.myDefendForm.candidateMonster.Clear ();
				this.myDefendForm.combatMartixSet.Clear ();

				UGCMonster monster;
				for(int i = 0; i < outBody._card_ids.Count; i++)
				{
					// An unknown candidate card is logged and left out, so the cached candidate
					// list can be shorter than what was sent.
					if(cultivateModel.TryGetMonster(outBody._card_ids[i],out monster))
					{
						this.myDefendForm.candidateMonster.Add(monster);
					}
					else
					{
						CatDebugger.LogError("UGCWarModel.SaveDefendMonsterFormCallBack() => 处理候选卡牌时 , UGCCultivateModel找不到id为" + outBody._card_ids[i] + "的怪物卡牌");
					}
				}

				NetClient.UgcBeastTide beastTide;
				NetClient.UgcFormCardInfo monsterInfo;
				UGCCombatMartix combatMartix;
				UGCMonsterGroup monsterGroup;
				for(int i = 0; i < outBody._beast_tides.Count; i++)
				{
					beastTide = outBody._beast_tides[i];
					combatMartix = new UGCCombatMartix();
					for(int j = 0; j < beastTide._monsters.Count; j++)
					{
						monsterInfo = beastTide._monsters[j];
						monsterGroup = new UGCMonsterGroup();

						// The lookup writes straight into the group's monster field.
						if(cultivateModel.TryGetMonster(monsterInfo._card_id,out monsterGroup.monster))
						{
							monsterGroup.count = monsterInfo._num;
						}
						else
						{
							CatDebugger.LogError("UGCWarModel.SaveDefendMonsterFormCallBack() => 处理上阵卡牌时 , UGCCultivateModel找不到id为" + monsterInfo._card_id + "的怪物卡牌");
						}

						// The group is added even when the lookup failed, so each wave keeps its
						// sent size and order.
						combatMartix.monsterGroupSet.Add (monsterGroup);
					}

					this.myDefendForm.combatMartixSet.Add (combatMartix);
				}

				if(this.saveDefendFromCallBack != null)
				{
					this.saveDefendFromCallBack(true);
					this.saveDefendFromCallBack = null;
				}

				break;
			}
			case NetClient.InCodes.OpNg:
				CatDebugger.Log("UGCWarModel.SaveDefendMonsterFormCallBack() => 服务端返回OpNg");
				break;
			case NetClient.InCodes.OpNg2:
				CatDebugger.Log("UGCWarModel.SaveDefendMonsterFormCallBack() => 服务端返回OpNg2");
				break;
		}
	}


	//请求攻打资源岛
	public void RequestAttackResIsland(int _base_id, System.Action<bool> _callBack)
	{
		// Only the base id is sent. The caller is told on OpOk alone, and the callback is then
		// cleared.
		NetClient.UgcAttackResIsland outBody = new NetClient.UgcAttackResIsland();
		outBody._base_id = (byte)_base_id;
		this.attackResIslandCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcAttackResIsland,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.AttackResIslandCallBack), false);
	}

	//请求攻打资源岛-回调
	void AttackResIslandCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
				if(this.attackResIslandCallBack != null)
				{
					this.attackResIslandCallBack(true);
					this.attackResIslandCallBack = null;
				}

				break;
			case NetClient.InCodes.OpNg:
				CatDebugger.Log("UGCWarModel.AttackResIslandCallBack() => 服务端返回OpNg");
				break;
			case NetClient.InCodes.OpNg2:
				CatDebugger.Log("UGCWarModel.AttackResIslandCallBack() => 服务端返回OpNg2");
				break;
		}
	}

	//请求完成攻打基石岛
	public void RequestAttackBaseIsland(int _base_id, System.Action<bool> _callBack)
	{
		// The cached opponent form for this base is sent back with the attack.
		NetClient.UgcAttackBaseIsland outBody = new NetClient.UgcAttackBaseIsland ();
		outBody._base_id = (byte)_base_id;

		// Without a cached form, an empty opponent form with hero id 0 is sent.
		if(this.opponentDefendFormDict.ContainsKey(_base_id))
		{
			outBody._oppo_defender_form = this.ConvertToOpponentDefendForm(this.opponentDefendFormDict[_base_id]);
		}
		else
		{
			// This sets only the hero id on the default form in the body.
			outBody._oppo_defender_form._hero_id = 0;
		}

		this.attackBaseIslandCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcAttackBaseIsland,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.AttackBaseIslandCallBack), false);
	}

	//请求完成攻打基石岛-回调
	void AttackBaseIslandCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		// The sent body is read before the switch, because the OpNg2 branch needs its base id for
		// the refetch.
		NetClient.UgcAttackBaseIsland outBody = _send.ProtoBody as NetClient.UgcAttackBaseIsland;
		switch(_callBack.InCode)
		{
			case NetClient.InCodes.OpOk:
				CatDebugger.Log("UGCWarModel.AttackBaseIslandCallBack() => 服务端返回OpOk");

				if(this.attackBaseIslandCallBack != null)
				{
					this.attackBaseIslandCallBack(true);
					this.attackBaseIslandCallBack = null;
				}
				
				break;
			case NetClient.InCodes.OpNg:

				if(this.attackBaseIslandCallBack != null)
				{
					this.attackBaseIslandCallBack(false);
					this.attackBaseIslandCallBack = null;
				}

				CatDebugger.Log("UGCWarModel.AttackBaseIslandCallBack() => 服务端返回OpNg");
				break;
			case NetClient.InCodes.OpNg2:
			{
				// OpNg2 carries an error code in its body. Code 1 starts a refetch; every code
				// reports false to the caller.
				NetClient.OpNg2 inBody = new NetClient.OpNg2();
				_callBack.UnPack<NetClient.OpNg2>(inBody);

				switch(inBody._err_code)
				{
				// The refetch passes a null callback, which replaces any stored query callback.
				// The new form then only refreshes the cache for the next attempt.
				case 1:
					//对方阵容发生了改变,重新获取
					this.RequestQueryOpponentDefendForm(outBody._base_id,null);
					break;
				}


				if(this.attackBaseIslandCallBack != null)
				{
					this.attackBaseIslandCallBack(false);
					this.attackBaseIslandCallBack = null;
				}

				CatDebugger.Log("UGCWarModel.AttackBaseIslandCallBack() => 服务端返回OpNg2");
				break;
			}
		}
	}

	//查看战报
	public void RequestQueryFightRecords(System.Action<bool> _callBack)
	{
		// The body is empty; the server returns all five record kinds in one reply.
		NetClient.UgcQueryRecord outBody = new NetClient.UgcQueryRecord ();
		this.queryRecordsCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcQueryRecord,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.QueryFightRecordsCallBack), false);
	}

	//查看战报-回调
	void QueryFightRecordsCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
		case NetClient.InCodes.UgcQueryRecordOk:
		{
			// The reply lists lose, expire and defense-win records for base and resource islands,
			// each wrapped in its own UGCRecord subclass.
			NetClient.UgcQueryRecordOk inBody = new NetClient.UgcQueryRecordOk ();
			_callBack.UnPack<NetClient.UgcQueryRecordOk> (inBody);

			List<NetClient.UgcCastleLoseRecord> baseIslandLoseRecord = inBody._base_island_record_set;
			List<NetClient.UgcResIslandLoseRecord> resIslandLoseRecord = inBody._res_island_record_set;
			List<NetClient.UgcResIslandExpiredRecord> resIslandExpiredRecord = inBody._res_island_expired_record_set;
			List<NetClient.UgcCastleDefenseWinRecord> baseIslandWinRecord = inBody._castle_defense_win_record_set;
			List<NetClient.UgcResIslandDefenseWinRecord> resIslandWinRecord = inBody._res_island_defense_win_record_set;

			// The cache is cleared first, so records the server no longer returns disappear.
			this.ugcRecordDict .Clear();

			// Lists are merged in this order: base lose, resource lose, resource expired, base
			// win, resource win. If two records share an sn, the later list's record wins.
			for(int i = 0; i < baseIslandLoseRecord.Count; i++)
			{
				UGCRecord record = new UGCBaseIslandLoseRecord(baseIslandLoseRecord[i]);
				this.ugcRecordDict[record.sn] = record;
			}

			for(int i = 0; i < resIslandLoseRecord.Count; i++)
			{
				UGCRecord record = new UGCResIslandLoseRecord(resIslandLoseRecord[i]);
				this.ugcRecordDict[record.sn] = record;
			}

			for(int i = 0; i < resIslandExpiredRecord.Count; i++)
			{
				UGCRecord record = new UGCResIslandExpireRecord(resIslandExpiredRecord[i]);
				this.ugcRecordDict[record.sn] = record;
			}

			for(int i = 0; i < baseIslandWinRecord.Count; i++)
			{
				UGCRecord record = new UGCBaseIslandDefenseWinRecord(baseIslandWinRecord[i]);
				this.ugcRecordDict[record.sn] = record;
			}

			for(int i = 0; i < resIslandWinRecord.Count; i++)
			{
				UGCRecord record = new UGCResIslandDefenseWinRecord(resIslandWinRecord[i]);
				this.ugcRecordDict[record.sn] = record;
			}

			// Reloading counts as seeing the new records, so the flag is cleared and listeners are
			// told to refresh before the caller's callback runs.
			this.newRecord = false;
			if(this.NewRecordEvent != null)
				this.NewRecordEvent();

			if(this.queryRecordsCallBack != null)
				this.queryRecordsCallBack(true);

			break;
		}
		case NetClient.InCodes.OpNg:
			if(this.queryRecordsCallBack != null)
				this.queryRecordsCallBack(false);
			break;
		}
	}

	//获取战报的key
	public List<int> GetRecordList()
	{
		// The key list is a snapshot, and the order of dictionary keys is not defined.
		return new List<int> (this.ugcRecordDict.Keys);
		
	}

	//获取战报数据
	public bool TryGetRecord(int _id ,out UGCRecord _record)
	{
		return this.ugcRecordDict.TryGetValue (_id, out _record);
	}

	//请求阅读战报
	public void RequestReadRecord(int _sn, System.Action<bool> _callBack)
	{
		// Marks a record as read on the server; the local flag changes only when the server
		// replies OpOk.
		this.readRecordCallBack = _callBack;

		NetClient.UgcReadRecord outBody = new NetClient.UgcReadRecord();
		// The sn goes out as uint and is cast back to int on the reply.
		outBody._sn = (uint)_sn;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcReadRecord,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.ReadRecordCallBack), false);
	}

	//请求阅读战报-回调
	void ReadRecordCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
		case NetClient.InCodes.OpOk:
		{
			NetClient.UgcReadRecord outBody = _send.ProtoBody as NetClient.UgcReadRecord;
			// The indexer throws if this sn is no longer cached, for example when the records were
			// reloaded without it.
			this.ugcRecordDict[(int)outBody._sn].read = true;

			if(this.readRecordCallBack != null)
				this.readRecordCallBack(true);

			break;
		}
		case NetClient.InCodes.OpNg:
			if(this.readRecordCallBack != null)
				this.readRecordCallBack(false);

			break;
		}
	}

	//请求领取战报奖励
	public void RequestGetRecordResource(int _sn,System.Action<bool> _callBack)
	{
		// Claims a record's reward. On success the reward window opens and the record is marked as
		// claimed.
		this.getRecordResourceCallBack = _callBack;

		NetClient.UgcGetRecordResource outBody = new NetClient.UgcGetRecordResource();
		outBody._sn = (uint)_sn;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcGetRecordResource,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.GetRecordResourceCallBack), false);
	}

	//请求领取战报奖励-回调
	void GetRecordResourceCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
		case NetClient.InCodes.UgcGetRecordResourceOk:
		{
			NetClient.UgcGetRecordResource outBody = _send.ProtoBody as NetClient.UgcGetRecordResource;
			NetClient.UgcGetRecordResourceOk inBody = new NetClient.UgcGetRecordResourceOk();
			_callBack.UnPack<NetClient.UgcGetRecordResourceOk>(inBody);

			// The heroes, equipment and items from the reply go to the AwardReceiveWin window; the
			// fourth argument is null.
			AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(
				inBody._reward._hero_set, inBody._reward._equip_set,inBody._reward._item_set,null);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin",awardReceiveBiz,null);

			UGCRecord record;

			// Only resource-island expired and lost records carry a got flag. Other record types
			// are left unchanged, and a missing sn is skipped.
			if(this.TryGetRecord((int)outBody._sn, out record))
			{
				switch(record.type)
				{
				case UGCRecordType.ResIslandExpired:
					UGCResIslandExpireRecord resIslandExpired = record as UGCResIslandExpireRecord;
					resIslandExpired.got = true;
					break;
				case UGCRecordType.ResIslandLose:
					UGCResIslandLoseRecord resIslandLose = record as UGCResIslandLoseRecord;
					resIslandLose.got = true;
					break;
				}
			}

			// The caller's callback runs before RecordRewardReceiveEvent. It is not cleared
			// afterwards.
			if(this.getRecordResourceCallBack != null)
				this.getRecordResourceCallBack(true);

			if(this.RecordRewardReceiveEvent != null)
				this.RecordRewardReceiveEvent((int)outBody._sn);

			break;
		}
		case NetClient.InCodes.OpNg:
			if(this.getRecordResourceCallBack != null)
				this.getRecordResourceCallBack(false);

			break;
		}
	}

	//查看排行榜防守阵容
	public void RequestRankDefendForm(int _rank, System.Action<bool,UGCDefendForm> _callBack)
	{
		NetClient.UgcQueryRankDefenderFormDetail outBody = new NetClient.UgcQueryRankDefenderFormDetail();
		// The rank goes out as ushort.
		outBody._rank = (ushort)_rank;
		this.queryRankDefendFormCallBack = _callBack;

		NetClient.ProtoSend outProto = new NetClient.ProtoSend(NetClient.OutCodes.UgcQueryRankDefenderFormDetail,NetClient.MessageType.Request, 122, outBody,true);
		NetClient.LogicSession.Instance.Send(outProto, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.QueryRankDefendFormCallBack), false);
	}

	//请求排行榜防守阵容-回调
	void QueryRankDefendFormCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch(_callBack.InCode)
		{
		case NetClient.InCodes.UgcQueryRankDefenderFormDetailOk:
		{
			NetClient.UgcQueryRankDefenderFormDetailOk inBody = new NetClient.UgcQueryRankDefenderFormDetailOk();
			_callBack.UnPack<NetClient.UgcQueryRankDefenderFormDetailOk>(inBody);

			// The rank form is built from the reply and handed to the caller only. It is not
			// cached.
			UGCDefendForm defendForm = new UGCDefendForm(inBody);

			if(this.queryRankDefendFormCallBack != null)
			{
				this.queryRankDefendFormCallBack(true,defendForm);
				this.queryRankDefendFormCallBack = null;
			}
			break;
		}
		case NetClient.InCodes.OpNg:

			if(this.queryRankDefendFormCallBack != null)
			{
				this.queryRankDefendFormCallBack(false,null);
				this.queryRankDefendFormCallBack = null;
			}

			break;
		}
	}

	//新一条战报推送
	void OnUpdateRecordNotify(NetClient.ProtoRecv _callBack)
	{
		// Only the flag and the event change here. The new record itself is loaded by a later
		// RequestQueryFightRecords.
		NetClient.UgcAddNewRecordNotify inNotify = _callBack.ProtoBody as NetClient.UgcAddNewRecordNotify;

		this.newRecord = true;

		if(this.NewRecordEvent != null)
			this.NewRecordEvent();
	}

	#endregion

	#region 内部函数

	//解析战力
	UGCBattleProperty ParseBattleProperty()
	{
		// Returns an empty UGCBattleProperty built with its parameterless constructor.
		return new UGCBattleProperty ();
	}

	//转换为对手防守阵容形式
	NetClient.UgcOpponentDefendForm ConvertToOpponentDefendForm(UGCDefendForm _defendForm)
	{
		// Builds the opponent-form wire structure from a UGCDefendForm: hero stats and cell, a
		// card list with levels, terrain, traps and waves.
		NetClient.UgcOpponentDefendForm outBody = new NetClient.UgcOpponentDefendForm ();
		outBody._hero_id = (ushort)_defendForm.hero.heroId;
		outBody._hero_level = (byte)_defendForm.hero.level;
		// Star level and phase are packed into one byte as star * 10 + phase; star 3 with phase 2
		// becomes 32, so phases must stay below 10.
		outBody._hero_star = (byte)(_defendForm.hero.starLevel * 10 + _defendForm.hero.starPhase);
		outBody._hero_rune_level = (byte)_defendForm.hero.rankLevel;
		outBody._hero_breach_level = (byte)_defendForm.hero.breakLevel;

		// The hero cell is split the same way as in the other requests: index 25 becomes x 2, z 3.
		outBody._hero_x = (byte)(_defendForm.hero.index / MAP_COLUMN);
		outBody._hero_z = (byte)(_defendForm.hero.index % MAP_COLUMN);

		//计算卡牌
		UGCCombatMartix combatMartix;
		UGCMonsterGroup monsterGroup;
		// Maps card id to level, so a card that appears in several waves or traps is listed once.
		// A later occurrence's level replaces an earlier one.
		Dictionary<int, int> cardToLevel = new Dictionary<int, int>();
		for(int i = 0; i < _defendForm.combatMartixSet.Count; i++)
		{
			combatMartix = _defendForm.combatMartixSet[i];
			for(int j = 0; j < combatMartix.monsterGroupSet.Count; j++)
			{
				monsterGroup = combatMartix.monsterGroupSet[j];
				// Groups with monster id 0 or below are left out of the card list.
				if(monsterGroup.monster.id > 0)
					cardToLevel[monsterGroup.monster.id] = monsterGroup.monster.level;
			}
		}

		//计算机关
		for(int i = 0; i < _defendForm.tileSet.Count;i++)
		{
			// Trap cards share the map with monsters, so a trap id equal to a monster id
			// overwrites that monster's level.
			if(_defendForm.tileSet[i].tile.id > 0)
				cardToLevel[_defendForm.tileSet[i].tile.id] = _defendForm.tileSet[i].tile.level;
		}

		//将卡牌存入消息体
		int cardId;
		// Entries are added in dictionary key order, which is not defined.
		foreach(var key in cardToLevel.Keys)
		{
			cardId = key;
			NetClient.UgcCard2 card = new NetClient.UgcCard2();
			card._card_id = (byte)cardId;
			card._level = (byte)cardToLevel[cardId];
			outBody._card_set.Add(card);
		}

		//添加候选卡牌
		for(int i = 0; i < _defendForm.candidateMonster.Count; i++)
		{
			// Candidate monsters are appended without the de-duplication applied above, so a
			// candidate that also fights in a wave appears twice.
			NetClient.UgcCard2 card = new NetClient.UgcCard2();
			card._card_id = (byte)_defendForm.candidateMonster[i].id;
			card._level = (byte)_defendForm.candidateMonster[i].level;
			outBody._card_set.Add(card);
		}

		//地块
		int positionX;
		int positionZ;
		NetClient.UgcTerrainTile terrainInfo;
		for(int i = 0; i < _defendForm.terrainSet.Count; i++)
		{
			// Terrain uses the same split and one-based serials as RequestSaveDefendForm.
			positionX =  _defendForm.terrainSet [i] / UGCWarModel.MAP_COLUMN;
			positionZ =  _defendForm.terrainSet [i] % UGCWarModel.MAP_ROW;
			terrainInfo = new UgcTerrainTile ();
			terrainInfo._serial = (byte)(i + 1);
			terrainInfo._x = (byte)positionX;
			terrainInfo._z = (byte)positionZ;
			outBody._terrain_tile_set.Add (terrainInfo);
		}

		//机关
		NetClient.UgcTrapFormInfo trapInfo;
		// Traps are copied with their own coordinates and card id, the same as in
		// RequestSaveDefendForm.
		for(int i = 0; i < _defendForm.tileSet.Count; i++)
		{
			trapInfo = new UgcTrapFormInfo();
			trapInfo._card_id = (byte)_defendForm.tileSet[i].tile.id;
			trapInfo._x = (ushort)_defendForm.tileSet[i].x;
			trapInfo._z = (ushort)_defendForm.tileSet[i].z;

			outBody._trap_set.Add(trapInfo);
		}

		//计算波次
		NetClient.UgcBeastTide beastTide;
		NetClient.UgcFormCardInfo monsterInfo;
		for(byte i = 0; i < _defendForm.combatMartixSet.Count; i++)
		{
			beastTide = new UgcBeastTide();
			// Waves are numbered from 1 in combatMartixSet order, the same as in
			// RequestSaveDefendMonsterForm.
			beastTide._wave = (byte)(i + 1);

			combatMartix = _defendForm.combatMartixSet[i];

			for(int j = 0; j < combatMartix.monsterGroupSet.Count; j++)
			{
				monsterGroup = combatMartix.monsterGroupSet[j];
				monsterInfo = new UgcFormCardInfo();
				monsterInfo._card_id = (byte)monsterGroup.monster.id;
				monsterInfo._num = (byte)monsterGroup.count;
				beastTide._monsters.Add(monsterInfo);
			}

			// This list is _beast_tide_set, while the monster-save request fills _beast_tides.
			outBody._beast_tide_set.Add(beastTide);
		}

		// The caller places this result in the attack request body.
		return outBody;
	}

	#endregion

}
