/*
 * Describes one level of a monster card. OnGetValue fills thirty fields from one SQLite row, and
 * static helpers fetch a row by its own id or by card id and level. Two static lists are built
 * lazily by walking GetEnumerator on first request. One holds only the rows whose level is 1, and
 * the other holds each distinct card id. Once built they are never rebuilt, so they keep the table
 * as it stood at that first call.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefMosterCard :
    CatConfigDataBase<RefMosterCard>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  单位id+id
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int id;
	/// <summary>
	///  卡牌I_D
	/// </summary>
	public int cardId;
	/// <summary>
	///  卡牌名称
	/// </summary>
	public string cardName;
	/// <summary>
	///  卡牌描述
	/// </summary>
	public string cardDes;
	/// <summary>
	///  卡牌图标
	/// </summary>
	public string cardIcon;
	/// <summary>
	///  卡牌类型
	/// </summary>
	public UGCCardGroupType CardType;
	/// <summary>
	///  单位id
	/// </summary>
	public int actorId;
	/// <summary>
	///  卡牌等级
	/// </summary>
	public int cardLv;
	/// <summary>
	///  出怪回合
	/// </summary>
	public int cardRound;
	/// <summary>
	///  怪物数量
	/// </summary>
	public int monNum;
	/// <summary>
	///  召唤费用ID
	/// </summary>
	public int costId;
	/// <summary>
	///  召唤费用
	/// </summary>
	public int costNum;
	/// <summary>
	///  攻击类型
	/// </summary>
	public MosterAttackType attackType;
	/// <summary>
	///  召唤卡牌
	/// </summary>
	public int summonCardId;
	/// <summary>
	///  召唤卡牌数量
	/// </summary>
	public int summonCardCount;
	/// <summary>
	///  升级加成系数
	/// </summary>
	public float growFix;
	/// <summary>
	///  速度标志
	/// </summary>
	public List<string> speedKey;
	/// <summary>
	///  卡牌开放条件
	/// </summary>
	public int cardCost;
	/// <summary>
	///  卡牌稀有度
	/// </summary>
	public int cardRare;
	/// <summary>
	///  助攻者护盾类型
	/// </summary>
	public string monTypeKey;
	/// <summary>
	///  升级获得经验
	/// </summary>
	public int UpgradeGainExp;
	/// <summary>
	///  增加血量上限
	/// </summary>
	public int MaxHPAdd;
	/// <summary>
	///  增加物理攻击
	/// </summary>
	public int PhysAtkAdd;
	/// <summary>
	///  增加魔法攻击
	/// </summary>
	public int MagicAtkAdd;
	/// <summary>
	///  增加物理防御
	/// </summary>
	public int PhysDefAdd;
	/// <summary>
	///  增加魔法防御
	/// </summary>
	public int MagicDefAdd;
	/// <summary>
	///  单位类型
	/// </summary>
	public UGCMonsterAtkType AtkType;
	/// <summary>
	/// Level 1 rows only; null until GetAllCardList first runs.
	/// </summary>
	private static List<RefMosterCard> mAllCardList;
	private static Dictionary<MonType,List<RefMosterCard>> mCardTypeDict;
	//下拉菜单读取用
	private static List<int> mAllCardIdList;
	
	public static RefMosterCard GetRefData ( int _id )
	{
        RefMosterCard _data = null;
        _data = CatConfigDataBase<RefMosterCard>.GetDataByKey( _id, true);
        // A missing key is logged at normal level, not as an error, and a blank card object is
        // returned instead of null.
        if (_data == null)
        {
            CatDebugger.Log(string.Format("RefMosterCard doesn't exist key : {0}", _id));
            _data = new RefMosterCard();
        }
        return _data;

	}
	/// <summary>
	/// The row id packs card and level as cardId * 100 + level, e.g. card 52 at level 3 gives key
	/// 5203. This holds only while levels stay below 100, since card 52 at level 100 would give
	/// 5300, the same key as card 53 at level 0.
	/// </summary>
	public static RefMosterCard GetRefData ( int _cardId,int _level)
	{
        return GetRefData(_cardId * 100 + _level);

	}
	/// <summary>
	/// Every call returns the same list instance, so anything a caller adds or removes is seen by
	/// all later callers.
	/// </summary>
	public static List<RefMosterCard> GetAllCardList ( )
	{
        if (mAllCardList == null)
        {
            BuildCardList();
        }
        return mAllCardList;

	}

    public static List<int> GetAllCardId()
    {
        if (mAllCardIdList == null)
        {
            BuildAllCardId();
        }

        return mAllCardIdList;
    }
	
	
	/// <summary>
	/// Keeps rows with cardLv 1 in the order the enumerator yields them, giving one entry per card
	/// that has a level 1 row.
	/// </summary>
	private static void BuildCardList ( )
	{
        mAllCardList = new List<RefMosterCard>();
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            RefMosterCard data = enumerator.Current as RefMosterCard;
            if (data.cardLv == 1)
            {
                mAllCardList.Add(data);
            }
        }

		
	}

    /// <summary>
    /// Collects each cardId once in first-seen order, using IndexOf to skip repeats. For example,
    /// three levels each of cards 7 and 9 give [7, 9].
    /// </summary>
    private static void BuildAllCardId()
    {
        mAllCardIdList = new List<int>();
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            RefMosterCard data = enumerator.Current as RefMosterCard;
            if (mAllCardIdList.IndexOf(data.cardId) == -1)
            {
                mAllCardIdList.Add(data.cardId);

            }

        }
    }
	
	public static IEnumerator< RefMosterCard> GetEnumerator ()
	{
		    
            return CatConfigDataBase<RefMosterCard>.GetEnumeratorT() ;
	}

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt( stmt, 0);
        cardId = SQLite3.ColumnInt( stmt, 1);
        cardName = SQLite3.ColumnString( stmt, 2);
        cardDes = SQLite3.ColumnString( stmt, 3);
        cardIcon = SQLite3.ColumnString( stmt, 4);
        // Enum columns hold member names and are parsed ignoring case; a name with no matching
        // member makes Enum.Parse throw out of OnGetValue.
        CardType = (UGCCardGroupType)Enum.Parse(typeof(UGCCardGroupType), SQLite3.ColumnString(stmt, 5), true);

        actorId = SQLite3.ColumnInt( stmt, 6);
        cardLv = SQLite3.ColumnInt( stmt, 7);
        cardRound = SQLite3.ColumnInt( stmt, 8);
        monNum = SQLite3.ColumnInt( stmt, 9);
        costId = SQLite3.ColumnInt( stmt, 10);
        costNum = SQLite3.ColumnInt( stmt, 11);
        attackType = (MosterAttackType)Enum.Parse(typeof(MosterAttackType), SQLite3.ColumnString(stmt, 12), true);

        summonCardId = SQLite3.ColumnInt( stmt, 13);
        summonCardCount = SQLite3.ColumnInt( stmt, 14);
        // Real columns are read as double and narrowed to float.
        growFix = (float) SQLite3.ColumnDouble( stmt, 15);
        // Column 16 holds the speed keys as text, which String2StringList writes into speedKey
        // through the ref argument.
        String2StringList(ref speedKey, SQLite3.ColumnString(stmt, 16));

        cardCost = SQLite3.ColumnInt( stmt, 17);
        cardRare = SQLite3.ColumnInt( stmt, 18);
        monTypeKey = SQLite3.ColumnString( stmt, 19);
        UpgradeGainExp = SQLite3.ColumnInt( stmt, 20);
        MaxHPAdd = SQLite3.ColumnInt( stmt, 21);
        PhysAtkAdd = SQLite3.ColumnInt( stmt, 22);
        MagicAtkAdd = SQLite3.ColumnInt( stmt, 23);
        PhysDefAdd = SQLite3.ColumnInt( stmt, 24);
        MagicDefAdd = SQLite3.ColumnInt( stmt, 25);
        AtkType = (UGCMonsterAtkType)Enum.Parse(typeof(UGCMonsterAtkType), SQLite3.ColumnString(stmt, 26), true);
        // Columns 27 to 29 fill the three fields declared after the generated block, so the
        // table's column order must match them as well.
        FriendIcon = SQLite3.ColumnString( stmt, 27);
        EnemyIcon = SQLite3.ColumnString( stmt, 28);
        monType = (MonType)Enum.Parse(typeof(MonType), SQLite3.ColumnString(stmt, 29), true);
    }

	// - gen data end -

	public string FriendIcon;
	
	public string EnemyIcon;
	
	public MonType monType;
	
}
//> sqlite_data
