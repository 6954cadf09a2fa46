/*
 * Maps rows of several SQLite config tables onto plain objects and offers static lookups over the
 * cached tables held by CatConfigDataBase. Each class's OnGetValue copies the current statement
 * row into its fields by fixed column index, so those indexes must match the table's column order
 * rather than the order the fields are declared in. Lookups go through GetDataByKey and log
 * through CatDebugger when a key is missing; RefVip, RefVipCost and RefWeaponEffect then return
 * null, while the other classes return a new default instance. Some classes add derived helpers:
 * composite keys built as id * 100 + level, localized VIP privilege text, and a lazily built index
 * from boss id to row ids.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;
using System;
[NeedToExportSqlite]
public class RefVip : CatConfigDataBase<RefVip>, IDirectSQLiteData
{
	[PrimaryKey]
	public int vipLv;
	public int vipExp;
	public string vipName;
	public int diaNeed;
	public string vipDes;
	public int energyDan;
	public int vigourDan;
	public int goldBuy;
	public int crystalBuy;
	public int glyphsFreeNum;
	public int glyphsDiaNum;
	public bool allowRefreshBestRewardsInBossTeam;
	public int arenaFightTimes;
	public int mysteryStoreTimes;
	public int eliteInstanceTimes;
	public string vipIcon;
	public string vipLevelKey;
	public float equipSmeltRate;
	public int buildingStationTimeFix;
	public int bossPurchaseTimes;
	public int towerResetTimes;
	public int originalPrice;
	public int salePrice;
	public List<int> giftItem;
	public List<int> giftNum;
	public List<int> giftItemStarLevel;
	public int petroleum;
	public int starSoulDraw;
	/// <summary>
	/// GetVipPrivilegeDes displays Count - 1 for materialSaleDraw and ugcCardSaleDraw but the full
	/// Count for diamondDrawTimes. For example, a three-entry list shows 2 for the first two and 3
	/// for the last.
	/// </summary>
	public List<int> materialSaleDraw;
	public List<int> ugcCardSaleDraw;
	public List<int> diamondDrawTimes;
	public int fallAsleepTimes;
	public int page;
	/// <summary>
	/// This is the only list in RefVip created here, so privilege is an empty list rather than null
	/// before OnGetValue fills it. The Count check in GetVipPrivilegeDes depends on that.
	/// </summary>
	public List<string> privilege = new List<string>();
	public RefVip()
	{
	}
	/// <summary>
	/// On a miss this logs the key and returns null, unlike most lookups below. That is why both
	/// helpers in this class check for null before reading fields.
	/// </summary>
	public static RefVip GetRefData(int id)
	{
		RefVip Data = null;
		Data = CatConfigDataBase<RefVip>.GetDataByKey(id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefVip doesn't exist key : {0}", id));
			Data = null;
		}
		return Data;
	}
	/// <summary>
	/// Number of rows in the cached VIP table.
	/// </summary>
	public static int Count { get { return CatConfigDataBase<RefVip>.Count(); } }
	/// <summary>
	/// Returns the per-level cap for the item's type. For example, VIP level 3 with an item of type
	/// Gold returns row 3's goldBuy. It returns 0 when the level row is missing or when the item
	/// type is none of the four handled cases.
	/// </summary>
	public static int GetMaxCanBuyNum(int vipLevel, int itemId)
	{
		RefVip vipData = GetRefData(vipLevel);
		if (vipData == null) return 0;
		int maxBuyCount = 0;
		RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
		switch (refItem.ItemType)
		{
		case ItemType.EnergyDan:
			maxBuyCount = vipData.energyDan;
			break;
		case ItemType.VigourDan:
			maxBuyCount = vipData.vigourDan;
			break;
		case ItemType.Gold:
			maxBuyCount = vipData.goldBuy;
			break;
		case ItemType.Crystal:
			maxBuyCount = vipData.crystalBuy;
			break;
		}
		return maxBuyCount;
	}
	/// <summary>
	/// Takes the privilege key at the given index and uses it twice: as the switch label and as the
	/// language key passed to GetLang. The template's {0} is then filled with the matching field.
	/// The result stays an empty string if the level is missing, if the index is not below
	/// privilege.Count (this is logged), or if the key is not handled below.
	/// </summary>
	public static string GetVipPrivilegeDes(int id, int index)
	{
		string resultDes = string.Empty;
		RefVip vipData = GetRefData(id);
		if (vipData != null)
		{
			if (vipData.privilege.Count > index)
			{
				string privilegeStr = vipData.privilege[index];
				switch (privilegeStr)
				{
				// Recharge text shows the previous level's diaNeed, and level 0 shows 0. For
				// example, id 4 shows row 3's diaNeed. If the previous row is missing, GetRefData
				// logs it and the result stays empty.
				case "Prv_Recharge":
					if (id == 0)
						resultDes = string.Format(GameMessage.GetLang(privilegeStr), 0);
					else
					{
						RefVip preVipData = GetRefData(id - 1);
						if (preVipData != null)
							resultDes = string.Format(GameMessage.GetLang(privilegeStr), preVipData.diaNeed);
					}
					break;
				case "Prv_Energy":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.energyDan);
					break;
				case "Prv_Vigor":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.vigourDan);
					break;
				case "Prv_Gold":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.goldBuy);
					break;
				case "Prv_Crystal":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.crystalBuy);
					break;
				case "Prv_Shop":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.mysteryStoreTimes);
					break;
				case "Prv_Sweep":
					resultDes = GameMessage.GetLang(privilegeStr);
					break;
				case "Prv_Elite":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.eliteInstanceTimes);
					break;
				case "Prv_Arena":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.arenaFightTimes);
					break;
				case "Prv_Fund":
					resultDes = GameMessage.GetLang(privilegeStr);
					break;
				// vipName is itself a language key, so it is translated before being inserted into
				// the template.
				case "Prv_Buy":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), GameMessage.GetLang(vipData.vipName));
					break;
				case "Prv_Contain":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), GameMessage.GetLang(vipData.vipName));
					break;
				case "Prv_Compound":
					// equipSmeltRate is a float and is formatted with the default numeric format.
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.equipSmeltRate);
					break;
				case "Prv_Boss":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.bossPurchaseTimes);
					break;
				case "Prv_Tower":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.towerResetTimes);
					break;
				// The value is divided by 100 using integer division, so the result is truncated.
				// For example, 250 displays 2 and 99 displays 0.
				case "Prv_Building":
					if (vipData.buildingStationTimeFix == 0)
						resultDes = string.Format(GameMessage.GetLang(privilegeStr), 0);
					else
						resultDes = string.Format(GameMessage.GetLang(privilegeStr), (vipData.buildingStationTimeFix / 100));
					break;
				case "Prv_Petroleum":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.petroleum);
					break;
				case "Prv_StarSoul":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.starSoulDraw);
					break;
				case "Prv_SoulBox":
					resultDes = GameMessage.GetLang(privilegeStr);
					break;
				// An empty list here displays -1, because one is subtracted from Count.
				case "Prv_MaterialSale":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.materialSaleDraw.Count - 1);
					break;
				case "Prv_UgcCardSale":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.ugcCardSaleDraw.Count - 1);
					break;
				case "Prv_DiaDraw":
					// Unlike the two sale lists above, the full entry count is shown here.
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.diamondDrawTimes.Count);
					break;
				case "Prv_FallAsleep":
					resultDes = string.Format(GameMessage.GetLang(privilegeStr), vipData.fallAsleepTimes);
					break;
				}
			}
			else
				CatDebugger.LogError(string.Format("RefVip privilege doesn't exist key : {0}", index));
		}
		return resultDes;
	}
	/// <summary>
	/// Copies the current row of the prepared statement, reading each column by its ordinal. Column
	/// 11 becomes true only when the stored integer is exactly 1, so a stored 2 gives false. Column
	/// 18 is read as a double and narrowed to float.
	/// </summary>
	public void OnGetValue(IntPtr stmt)
	{
		vipLv = SQLite3.ColumnInt(stmt, 0);
		vipExp = SQLite3.ColumnInt(stmt, 1);
		vipName = SQLite3.ColumnString(stmt, 2);
		diaNeed = SQLite3.ColumnInt(stmt, 3);
		vipDes = SQLite3.ColumnString(stmt, 4);
		energyDan = SQLite3.ColumnInt(stmt, 5);
		vigourDan = SQLite3.ColumnInt(stmt, 6);
		goldBuy = SQLite3.ColumnInt(stmt, 7);
		crystalBuy = SQLite3.ColumnInt(stmt, 8);
		glyphsFreeNum = SQLite3.ColumnInt(stmt, 9);
		glyphsDiaNum = SQLite3.ColumnInt(stmt, 10);
		allowRefreshBestRewardsInBossTeam = (SQLite3.ColumnInt(stmt, 11) == 1);
		arenaFightTimes = SQLite3.ColumnInt(stmt, 12);
		mysteryStoreTimes = SQLite3.ColumnInt(stmt, 13);
		// privilege comes from column 14, which sits between mysteryStoreTimes and
		// eliteInstanceTimes in the table even though the field is declared last.
		String2StringList(ref privilege, SQLite3.ColumnString(stmt, 14));
		eliteInstanceTimes = SQLite3.ColumnInt(stmt, 15);
		vipIcon = SQLite3.ColumnString(stmt, 16);
		vipLevelKey = SQLite3.ColumnString(stmt, 17);
		equipSmeltRate =(float) SQLite3.ColumnDouble(stmt, 18);
		buildingStationTimeFix = SQLite3.ColumnInt(stmt, 19);
		bossPurchaseTimes = SQLite3.ColumnInt(stmt, 20);
		towerResetTimes = SQLite3.ColumnInt(stmt, 21);
		originalPrice = SQLite3.ColumnInt(stmt, 22);
		salePrice = SQLite3.ColumnInt(stmt, 23);
		String2IntList(ref giftItem, SQLite3.ColumnString(stmt, 24));
		String2IntList(ref giftNum, SQLite3.ColumnString(stmt, 25));
		String2IntList(ref giftItemStarLevel, SQLite3.ColumnString(stmt, 26));
		petroleum = SQLite3.ColumnInt(stmt, 27);
		starSoulDraw = SQLite3.ColumnInt(stmt, 28);
		String2IntList(ref materialSaleDraw, SQLite3.ColumnString(stmt, 29));
		String2IntList(ref ugcCardSaleDraw, SQLite3.ColumnString(stmt, 30));
		String2IntList(ref diamondDrawTimes, SQLite3.ColumnString(stmt, 31));
		fallAsleepTimes = SQLite3.ColumnInt(stmt, 32);
		page = SQLite3.ColumnInt(stmt, 33);
	}
}
[NeedToExportSqlite]
public class RefVipCost : CatConfigDataBase<RefVipCost>, IDirectSQLiteData
{
	[PrimaryKey]
	public int buyOrder;
	public int CustomPassBuyTime;
	public RefVipCost()
	{
	}
	public static RefVipCost GetRefData(int id)
	{
		RefVipCost Data = null;
		Data = CatConfigDataBase<RefVipCost>.GetDataByKey(id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefVipCost doesn't exist key : {0}", id));
			Data = null;
		}
		return Data;
	}
	public static IEnumerator<RefVipCost> GetEnumerator()
	{
		return CatConfigDataBase<RefVipCost>.GetEnumeratorT();
	}
	public void OnGetValue(IntPtr stmt)
	{
		buyOrder = SQLite3.ColumnInt(stmt, 0);
		CustomPassBuyTime = SQLite3.ColumnInt(stmt, 1);
	}
}
[NeedToExportSqlite]
public class RefWeaponEffect : CatConfigDataBase<RefWeaponEffect>, IDirectSQLiteData
{
	[PrimaryKey]
	public int HeroID;
	public List<string> EffectPoint;
	public List<string> EffectName;
	public List<string> HidePart;
	public Vector3 Scale;
	public Vector3 Offset;
	public RefWeaponEffect()
	{ }
	/// <summary>
	/// The composite key is computed first, so a miss logs the combined number, not the two
	/// arguments. On a miss the method returns null.
	/// </summary>
	public static RefWeaponEffect GetRefData(int _modeID, int _level)
	{
		int _id = GetWeaposEffectID(_modeID, _level);
		RefWeaponEffect Data = null;
		Data = CatConfigDataBase<RefWeaponEffect>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWeaponEffect doesn't exist key : {0}", _id));
			Data = null;
		}
		return Data;
	}
	/// <summary>
	/// 获得搜索主键
	/// </summary>
	/// <param name="_modeID"></param>
	/// <param name="_level"></param>
	/// <returns></returns>
	public static int GetWeaposEffectID(int _modeID, int _level)
	{
		// For example, model 12 at level 3 gives 1203. A level of 100 or more runs into the next
		// model's range: (12, 100) and (13, 0) both give 1300.
		return _modeID * 100 + _level;
	}
	public void OnGetValue(IntPtr stmt)
	{
		HeroID = SQLite3.ColumnInt(stmt, 0);
		String2StringList(ref EffectPoint, SQLite3.ColumnString(stmt, 1));
		String2StringList(ref EffectName, SQLite3.ColumnString(stmt, 2));
		String2StringList(ref HidePart, SQLite3.ColumnString(stmt, 3));
		// Scale and Offset are parsed from text columns by String2Vector3.
		Scale = String2Vector3(SQLite3.ColumnString(stmt, 4));
		Offset = String2Vector3(SQLite3.ColumnString(stmt, 5));
	}
}
[NeedToExportSqlite]
public class RefWindowPreLoad : CatConfigDataBase<RefWindowPreLoad>, IDirectSQLiteData
{
	[PrimaryKey]
	public int ID;
	public string WindowName;
	public WindowEnvironment Environment;
	public StageAdditiveAssetLoadType LoadType;
	public RefWindowPreLoad()
	{ }
	public static RefWindowPreLoad GetRefData(int _id)
	{
		RefWindowPreLoad Data = null;
		Data = CatConfigDataBase<RefWindowPreLoad>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWindowPreLoad doesn't exist key : {0}", _id));
			Data = new RefWindowPreLoad();
		}
		return Data;
	}
	/// <summary>
	/// Copies the GetAll array into a new list. Adding to or removing from the list leaves the
	/// cached array untouched, but the elements are the same row objects.
	/// </summary>
	public static List<RefWindowPreLoad> GetRefDataList()
	{
		RefWindowPreLoad[] datas = CatConfigDataBase<RefWindowPreLoad>.GetAll();
		List<RefWindowPreLoad> list = new List<RefWindowPreLoad>();
		for (int i = 0; i < datas.Length; i++)
		{
			list.Add(datas[i]);
		}
		return list;
	}
	public void OnGetValue(IntPtr stmt)
	{
		ID = SQLite3.ColumnInt(stmt, 0);
		WindowName = SQLite3.ColumnString(stmt, 1);
		// The text is matched to member names ignoring case. Text that matches no member makes
		// Enum.Parse throw, and that exception leaves OnGetValue.
		Environment = (WindowEnvironment)Enum.Parse(typeof(WindowEnvironment), SQLite3.ColumnString(stmt, 2), true);
		LoadType = (StageAdditiveAssetLoadType)Enum.Parse(typeof(StageAdditiveAssetLoadType), SQLite3.ColumnString(stmt, 3), true);
	}
}
[NeedToExportSqlite]
public class RefWorldBossPersonalDamage : CatConfigDataBase<RefWorldBossPersonalDamage>, IDirectSQLiteData, IComparable<RefWorldBossPersonalDamage>
{
	[PrimaryKey]
	public int id;
	public int damageMin;
	public int damageMax;
	public int boxType;
	public int rewardItemId;
	public int rewardItemNum;
	public RefWorldBossPersonalDamage()
	{ }
	/// <summary>
	/// The argument is used directly as the primary key; no search by damage range happens here. A
	/// miss returns a default instance whose fields are all zero.
	/// </summary>
	public static RefWorldBossPersonalDamage GetRefdata(int _socre)
	{
		RefWorldBossPersonalDamage Data = null;
		Data = CatConfigDataBase<RefWorldBossPersonalDamage>.GetDataByKey(_socre, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWorldBossPersonalDamage doesn't exist key : {0}", _socre));
			Data = new RefWorldBossPersonalDamage();
		}
		return Data;
	}
	/// <summary>
	/// Returns rows in the order GetAll yields them. Call Sort on the result to order them by id
	/// through CompareTo.
	/// </summary>
	public static List<RefWorldBossPersonalDamage> GetAllRefWorldBossPersonalDamage()
	{
		List<RefWorldBossPersonalDamage> refWorldBossPersonalDamages = new List<RefWorldBossPersonalDamage>();
		RefWorldBossPersonalDamage[] data = CatConfigDataBase<RefWorldBossPersonalDamage>.GetAll();
		for (int i = 0; i < data.Length; i++)
		{
			refWorldBossPersonalDamages.Add(data[i]);
		}
		return refWorldBossPersonalDamages;
	}
	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		damageMin = SQLite3.ColumnInt(stmt, 1);
		damageMax = SQLite3.ColumnInt(stmt, 2);
		boxType = SQLite3.ColumnInt(stmt, 3);
		rewardItemId = SQLite3.ColumnInt(stmt, 4);
		rewardItemNum = SQLite3.ColumnInt(stmt, 5);
	}
	/// <summary>
	/// A null other compares as smaller, so null entries sort first. Otherwise rows are ordered by
	/// ascending id.
	/// </summary>
	public int CompareTo(RefWorldBossPersonalDamage other)
	{
		if (other == null) return 1;
		else
		{
			return id.CompareTo(other.id); ;
		}
	}
}
[NeedToExportSqlite]
public class RefWorldBuilds : CatConfigDataBase<RefWorldBuilds>, IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public int fogId;
	public string buildGoName;
	public string fixGoName;
	public WorldBuildType buildType;
	public WorldBuildITemType itemType;
	public RefWorldBuilds()
	{ }
	public static RefWorldBuilds GetRefData(int _id)
	{
		RefWorldBuilds Data = null;
		Data = CatConfigDataBase<RefWorldBuilds>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWorldBuilds doesn't exist key : {0}", _id));
			Data = new RefWorldBuilds();
		}
		return Data;
	}
	public static IEnumerator<RefWorldBuilds> GetEnumerator()
	{
		return CatConfigDataBase<RefWorldBuilds>.GetEnumeratorT();
	}
	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		fogId = SQLite3.ColumnInt(stmt, 1);
		buildGoName = SQLite3.ColumnString(stmt, 2);
		fixGoName = SQLite3.ColumnString(stmt, 3);
		buildType = (WorldBuildType)Enum.Parse(typeof(WorldBuildType), SQLite3.ColumnString(stmt, 4), true);
		itemType = (WorldBuildITemType)Enum.Parse(typeof(WorldBuildITemType), SQLite3.ColumnString(stmt, 5), true);
	}
}
[NeedToExportSqlite]
public class RefWorldFog : CatConfigDataBase<RefWorldFog>, IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public List<int> costList;
	public List<int> costNum;
	public string fogGoName;
	public string unlockTxt;
	public int fogScale;
	public Vector3 fogCameraPosition;
	public List<int> unlockTxtView;
	public WorldBuildType showType;
	public string showTxt;
	public RefWorldFog()
	{ }
	public static RefWorldFog GetRefData(int _id)
	{
		RefWorldFog Data = null;
		Data = CatConfigDataBase<RefWorldFog>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWorldFog doesn't exist key : {0}", _id));
			Data = new RefWorldFog();
		}
		return Data;
	}
	public static IEnumerator<RefWorldFog> GetEnumerator()
	{
		return CatConfigDataBase<RefWorldFog>.GetEnumeratorT();
	}
	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		String2IntList(ref costList, SQLite3.ColumnString(stmt, 1));
		String2IntList(ref costNum, SQLite3.ColumnString(stmt, 2));
		fogGoName = SQLite3.ColumnString(stmt, 3);
		unlockTxt = SQLite3.ColumnString(stmt, 4);
		fogScale = SQLite3.ColumnInt(stmt, 5);
		fogCameraPosition = String2Vector3(SQLite3.ColumnString(stmt, 6));
		String2IntList(ref unlockTxtView, SQLite3.ColumnString(stmt, 7));
		// showType uses the same WorldBuildType enum as RefWorldBuilds.buildType and is parsed
		// from text ignoring case.
		showType = (WorldBuildType)Enum.Parse(typeof(WorldBuildType), SQLite3.ColumnString(stmt, 8), true);
		showTxt = SQLite3.ColumnString(stmt, 9);
	}
}
[NeedToExportSqlite]
public class RefWorldTime : CatConfigDataBase<RefWorldTime>, IDirectSQLiteData
{
	[PrimaryKey]
	public int ID;
	public WorldTimeType TimeType;
	public int Time;
	public string Language;
	public RefWorldTime()
	{ }
	public static RefWorldTime GetRefData(int _id)
	{
		RefWorldTime Data = null;
		Data = CatConfigDataBase<RefWorldTime>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefWorldTime doesn't exist key : {0}", _id));
			Data = new RefWorldTime();
		}
		return Data;
	}
	/// <summary>
	/// 获取Ref中的行数
	/// </summary>
	/// <returns></returns>
	public static int GetCount()
	{
		return CatConfigDataBase<RefWorldTime>.Count();
	}
	public void OnGetValue(IntPtr stmt)
	{
		ID = SQLite3.ColumnInt(stmt, 0);
		// Text that is not a WorldTimeType member name makes Enum.Parse throw while the row is
		// being read.
		TimeType = (WorldTimeType)Enum.Parse(typeof(WorldTimeType), SQLite3.ColumnString(stmt, 1), true);
		Time = SQLite3.ColumnInt(stmt, 2);
		Language = SQLite3.ColumnString(stmt, 3);
	}
}
[NeedToExportSqlite]
public class RefbossRaid : CatConfigDataBase<RefbossRaid>, IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public int bossId;
	public string bossDes;
	public int actorId;
	public int condition;
	public int rank;
	public int level;
	public int mapId;
	public int summonCostItem;
	public int summonCostItemNum;
	public List<int> baseReward;
	public List<int> baseRewardNum;
	public List<int> guaranteedReward;
	public List<int> guaranteedRewardNum;
	public int randomDropTimes;
	public int SummonCostSource;
	public int recommendedPower;
	public RefbossRaid()
	{ }
	/// <summary>
	/// The key is built as bossId * 100 + level. For example, boss 7 at level 15 gives key 715. A
	/// miss returns a default instance with bossId 0.
	/// </summary>
	public static RefbossRaid GetRefData(int _bossId, int _level)
	{
		int _id = _bossId * 100 + _level;
		RefbossRaid Data = null;
		Data = CatConfigDataBase<RefbossRaid>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefbossRaid doesn't exist key : {0}", _id));
			Data = new RefbossRaid();
		}
		return Data;
	}
	
	public static RefbossRaid GetRefData(int _id)
	{
		RefbossRaid Data = null;
		Data = CatConfigDataBase<RefbossRaid>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefbossRaid doesn't exist key : {0}", _id));
			Data = new RefbossRaid();
		}
		return Data;
	}
	/// <summary>
	/// 获取所有的refid
	/// </summary>
	/// <returns></returns>
	public static List<int> GetAllRefdataId()
	{
		List<int> refDataIds = new List<int>();
		RefbossRaid[] data = CatConfigDataBase<RefbossRaid>.GetAll();
		for (int i = 0; i < data.Length; i++)
		{
			refDataIds.Add(data[i].id);
		}
		return refDataIds;
	}

	/// <summary>
	/// Built on the first call to GetAllRefDataByBossId and only assigned while still null, so
	/// later calls reuse the same grouping.
	/// </summary>
	private static Dictionary<int, List<int>> bossIdRefdataIdDict;
	/// <summary>
	/// 通过bossId查询
	/// </summary>
	/// <param name="_bossId"></param>
	/// <returns></returns>
	public static List<int> GetAllRefDataByBossId(int _bossId)
	{
		if (bossIdRefdataIdDict == null)
		{
			bossIdRefdataIdDict =
				new Dictionary<int, List<int>>();
			List<int> list;
			RefbossRaid tempData = null;
			List<int> allIds = GetAllRefdataId();
			for (int i = 0; i < allIds.Count; i++)
			{
				// Each id came from GetAll, so this lookup finds the row rather than falling back
				// to a default instance.
				tempData = GetRefData(allIds[i]);
				if (bossIdRefdataIdDict.TryGetValue(tempData.bossId, out list))
				{
					list.Add(tempData.id);
				}
				else
				{
					list = new List<int>();
					list.Add(tempData.id);
					bossIdRefdataIdDict[tempData.bossId] = list;
				}
			}
		}

		// The indexer throws KeyNotFoundException for a boss id that no row carries.
		return bossIdRefdataIdDict[_bossId];
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		bossId = SQLite3.ColumnInt(stmt, 1);
		bossDes = SQLite3.ColumnString(stmt, 2);
		actorId = SQLite3.ColumnInt(stmt, 3);
		condition = SQLite3.ColumnInt(stmt, 4);
		rank = SQLite3.ColumnInt(stmt, 5);
		level = SQLite3.ColumnInt(stmt, 6);
		mapId = SQLite3.ColumnInt(stmt, 7);
		summonCostItem = SQLite3.ColumnInt(stmt, 8);
		summonCostItemNum = SQLite3.ColumnInt(stmt, 9);
		String2IntList(ref baseReward, SQLite3.ColumnString(stmt, 10));
		String2IntList(ref baseRewardNum, SQLite3.ColumnString(stmt, 11));
		String2IntList(ref guaranteedReward, SQLite3.ColumnString(stmt, 12));
		String2IntList(ref guaranteedRewardNum, SQLite3.ColumnString(stmt, 13));
		randomDropTimes = SQLite3.ColumnInt(stmt, 14);
		SummonCostSource = SQLite3.ColumnInt(stmt, 15);
		recommendedPower = SQLite3.ColumnInt(stmt, 16);
	}
}
[NeedToExportSqlite]
public class RefbossRankBaseInfo : CatConfigDataBase<RefbossRankBaseInfo>, IDirectSQLiteData
{
	[PrimaryKey]
	public int bossId;
	public string rankName;
	public string rankDes;
	public int baseRankRewardScore;
	public List<int> BossBonusIds = new List<int>();
	public List<int> baseRankReward = new List<int>();
	public List<int> quanlity = new List<int>();
	public RefbossRankBaseInfo()
	{ }
	public static RefbossRankBaseInfo GetRefData(int _bossId)
	{
		int _id = _bossId;
		RefbossRankBaseInfo Data = null;
		Data = CatConfigDataBase<RefbossRankBaseInfo>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefbossRankBaseInfo doesn't exist key : {0}", _id));
			Data = new RefbossRankBaseInfo();
		}
		return Data;
	}
	public void OnGetValue(IntPtr stmt)
	{
		bossId = SQLite3.ColumnInt(stmt, 0);
		rankName = SQLite3.ColumnString(stmt, 1);
		rankDes = SQLite3.ColumnString(stmt, 2);
		// BossBonusIds comes from column 3, before baseRankRewardScore in column 4, which is not
		// the order the fields are declared in.
		String2IntList(ref BossBonusIds, SQLite3.ColumnString(stmt, 3));
		baseRankRewardScore = SQLite3.ColumnInt(stmt, 4);
		String2IntList(ref baseRankReward, SQLite3.ColumnString(stmt, 5));
		String2IntList(ref quanlity, SQLite3.ColumnString(stmt, 6));
	}
}
[NeedToExportSqlite]
public class RefbossRankReward : CatConfigDataBase<RefbossRankReward>, IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public int rankMin;
	public int rankMax;
	public List<int> rankReward;
	public List<int> rankRewardNum;
	public RefbossRankReward()
	{ }
	public static RefbossRankReward GetRefData(int _id)
	{
		RefbossRankReward Data = null;
		Data = CatConfigDataBase<RefbossRankReward>.GetDataByKey(_id, true);
		if (Data == null)
		{
			CatDebugger.LogError(string.Format("RefbossRankReward doesn't exist key : {0}", _id));
			Data = new RefbossRankReward();
		}
		return Data;
	}
	/// <summary>
	/// 获取所有的id
	/// </summary>
	/// <returns></returns>
	public static List<int> GetAllRankReward()
	{
		List<int> allRankRewardId = new List<int>();
		RefbossRankReward[] data = CatConfigDataBase<RefbossRankReward>.GetAll();
		for (int i = 0; i < data.Length; i++)
		{
			allRankRewardId.Add(data[i].id);
		}
		return allRankRewardId;
	}
	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		rankMin = SQLite3.ColumnInt(stmt, 1);
		rankMax = SQLite3.ColumnInt(stmt, 2);
		String2IntList(ref rankReward, SQLite3.ColumnString(stmt, 3));
		String2IntList(ref rankRewardNum, SQLite3.ColumnString(stmt, 4));
	}
}
