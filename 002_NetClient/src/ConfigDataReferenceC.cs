/*
 * Defines config-table row classes, each held by CatConfigDataBase<T> and filled from an SQLite
 * statement one column at a time through OnGetValue, so column indexes must match the table's
 * column order. Scalars are read directly, and list and vector columns arrive as strings that the
 * base helpers String2IntList, String2FloatList, String2StringList, String2List and String2Vector3
 * convert. Enum columns are parsed by name ignoring case, and boolean columns are true only when
 * the stored integer is 1. Static GetRefData/GetRefdata methods fetch one row by key and differ in
 * whether a missing key logs, returns null or returns a new default row. StageData and
 * StageSceneBuffData can also be filled from ScriptableObject data through LoadFromSO, and
 * RefequipForgeMaster keeps a static per-type cache built by scanning its whole table.
 */
#region Package
#region Package Refcd_box
/// <summary>
/// One row per ID. The five list fields start empty and each is filled from its own string column;
/// nothing here checks that cardRare and cardNum, or ItemList and the two count lists, have the
/// same length.
/// </summary>
[NeedToExportSqlite]
public class RefcdBox : CatConfigDataBase<RefcdBox>, IDirectSQLiteData
{
    [PrimaryKey]
	public int ID;
	public string closeIcon;
	public string openIcon;
	public System.Collections.Generic.List<int> cardRare = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> cardNum = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> ItemList = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> ItemCountMinList = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> ItemCountMaxList = new System.Collections.Generic.List<int>();
	public int cdTime;
	public string boxKey;
	public int spUpGetId;
	public int getNumPer;
	public int coolDownPer;
	public string BoxName;
	public int speedUpChance;

	/// <summary>
	/// A missing key logs and returns a new RefcdBox with empty lists, zero integers and null
	/// strings, so callers never receive null.
	/// </summary>
	public static RefcdBox GetRefData(int _id)
    {
		int temp_id = _id;
        RefcdBox data = null;
        data = CatConfigDataBase<RefcdBox>.GetDataByKey(temp_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefcdBox doesn't exist key : {0}", temp_id));
            data = new RefcdBox();
        }
        return data;
	}

    /// <summary>
    /// Reads columns 0 to 14 in the order the fields are declared; if the table gains or reorders a
    /// column, these indexes must move with it or values land in the wrong fields. Lists are passed
    /// by ref, so the helper may also assign a new list.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        closeIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        openIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        String2IntList(ref cardRare, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        String2IntList(ref cardNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        String2IntList(ref ItemList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        String2IntList(ref ItemCountMinList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
        String2IntList(ref ItemCountMaxList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
        cdTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8);
        boxKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 9);
        spUpGetId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 10);
        getNumPer = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 11);
        coolDownPer = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 12);
        BoxName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 13);
        speedUpChance = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 14);
    }
}
#endregion                 

#region Package RefchallengeChapterStarReward
/// <summary>
/// Keyed by chapter; each of the three difficulties has two list fields, filled from adjacent
/// columns.
/// </summary>
[NeedToExportSqlite]
public class RefchallengeChapterStarReward : CatConfigDataBase<RefchallengeChapterStarReward>, IDirectSQLiteData
{
    [PrimaryKey]
	public int chapter;
	public System.Collections.Generic.List<int> normalReward = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> normalRewardNum = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> EliteReward = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> EliteRewardNum = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> nightmareReward = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> nightmareRewardNum = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Looks up by chapter; a missing chapter logs and yields an empty default row rather than
	/// null.
	/// </summary>
	public static RefchallengeChapterStarReward GetRefData(int _id)
    {
		int temp_id = _id;
        RefchallengeChapterStarReward data = null;
        data = CatConfigDataBase<RefchallengeChapterStarReward>.GetDataByKey(temp_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefchallengeChapterStarReward doesn't exist key : {0}", temp_id));
            data = new RefchallengeChapterStarReward();
        }
        return data;
	}

    /// <summary>
    /// Column 0 is the key, and columns 1 to 6 are the six lists in declaration order.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        chapter = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref normalReward, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        String2IntList(ref normalRewardNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
        String2IntList(ref EliteReward, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        String2IntList(ref EliteRewardNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        String2IntList(ref nightmareReward, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        String2IntList(ref nightmareRewardNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
    }
}
#endregion                 

#region Package RefchallengeStarReward
/// <summary>
/// Keyed by stars; reward and quanlity are list columns, while firstHeroShardNum and nextStar are
/// plain integer columns.
/// </summary>
[NeedToExportSqlite]
public class RefchallengeStarReward : CatConfigDataBase<RefchallengeStarReward>, IDirectSQLiteData
{
    [PrimaryKey]
	public int stars;
	public System.Collections.Generic.List<int> reward = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int> quanlity = new System.Collections.Generic.List<int>();
	public int firstHeroShardNum;
	public int nextStar;

	/// <summary>
	/// A missing stars value logs and returns a new default row, so the lists are empty and
	/// nextStar is 0.
	/// </summary>
	public static RefchallengeStarReward GetRefData(int _stars)
    {
		int temp_stars = _stars;
        RefchallengeStarReward data = null;
        data = CatConfigDataBase<RefchallengeStarReward>.GetDataByKey(temp_stars, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefchallengeStarReward doesn't exist key : {0}", temp_stars));
            data = new RefchallengeStarReward();
        }
        return data;
	}

    // 获取配置表的行数
    public static int Count
    {
        // Counts rows in the store; because keys need not be contiguous, this is not the highest
        // valid stars value.
        get
        {
            return CatConfigDataBase<RefchallengeStarReward>.Count();
        }
    }

    /// <summary>
    /// Columns 0 to 4 map to the fields in declaration order.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        stars = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref reward, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        String2IntList(ref quanlity, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
        firstHeroShardNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        nextStar = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
    }
}
#endregion                 

#region Package RefequipForgeMaster
/// <summary>
/// AttrList and ValueList have no initializer, so they stay null until OnGetValue fills them.
/// </summary>
[NeedToExportSqlite]
public class RefequipForgeMaster : CatConfigDataBase<RefequipForgeMaster>, IDirectSQLiteData
{
    [PrimaryKey]
	public int Id;
	public EquipMasterType Type;
	public int RequireLevel;
	public System.Collections.Generic.List<ActorPropertyType> AttrList;
	public System.Collections.Generic.List<int> ValueList;

	/// <summary>
	/// Logs and returns null on a missing key; GetRefequipForgeMasterDataByType depends on this
	/// null to skip rows.
	/// </summary>
	public static RefequipForgeMaster GetRefData(int _id)
    {
		int temp_id = _id;
        RefequipForgeMaster data = null;
        data = CatConfigDataBase<RefequipForgeMaster>.GetDataByKey(temp_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefequipForgeMaster doesn't exist key : {0}", temp_id));
            return null;
        }
        return data;
	}

    /// <summary>
    /// Column 1 holds the type name, parsed ignoring case, and an unknown name makes Enum.Parse
    /// throw. Column 3 becomes ActorPropertyType values through the generic String2List, which is
    /// given the enum type explicitly.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Type = (EquipMasterType)System.Enum.Parse(typeof(EquipMasterType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
        RequireLevel = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        String2List<ActorPropertyType>(ref AttrList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3), typeof(ActorPropertyType));
        String2IntList(ref ValueList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
    }

	/// <summary>
	/// Per-type cache keyed by the integer value of EquipMasterType; each entry maps row Id to row
	/// and, once added, is returned unchanged on every later call for that type.
	/// </summary>
	private static System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, RefequipForgeMaster>> m_CacheDict = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, RefequipForgeMaster>>();
	/// <summary>
	/// One enumerator shared by every cache miss: it is created on the first miss and rewound
	/// before each later one.
	/// </summary>
	private static System.Collections.Generic.IEnumerator<RefequipForgeMaster> m_CacheEnumerator;
	/// <summary>
	/// Static access to the store's enumerator; the type scan below reuses it through
	/// m_CacheEnumerator.
	/// </summary>
	public static System.Collections.Generic.IEnumerator<RefequipForgeMaster> GetEnumerator ()
    {
        return CatConfigDataBase<RefequipForgeMaster>.GetEnumeratorT();
    }
	/// <summary>
	/// GetRefequipForgeMasterDataByType[通过类型获取数字典]
	/// </summary>
	/// <returns>数据字么</returns>
	/// <param name="_type">装备类型.</param>
	public static System.Collections.Generic.Dictionary<int, RefequipForgeMaster> GetRefequipForgeMasterDataByType(EquipMasterType _type)
    {
        // A cache hit returns the same dictionary instance built earlier, so if a caller edits it,
        // every later caller sees the change.
        int temp_type = (int)_type;
        if (m_CacheDict.ContainsKey(temp_type))
        {
            return m_CacheDict[temp_type];
        }
        System.Collections.Generic.Dictionary<int, RefequipForgeMaster> tooltipDataTable = new System.Collections.Generic.Dictionary<int, RefequipForgeMaster>();

        // 重载获取枚举器
        if (m_CacheEnumerator == null)
        {
            m_CacheEnumerator = GetEnumerator();
        }
        else
        {
            // Rewinds the shared enumerator so the scan below starts again at the first row.
            m_CacheEnumerator.Reset();
        }
        // Collects the keys first; each row is then fetched again by key below instead of being
        // taken from the enumerator directly.
        System.Collections.Generic.List<int> allKeyList = new System.Collections.Generic.List<int>();

        while (m_CacheEnumerator.MoveNext())
        {
            allKeyList.Add(m_CacheEnumerator.Current.Id);
        }
        RefequipForgeMaster data = null;
        // Example: with rows Id 1 (type A), 2 (type B) and 3 (type A), a request for A stores {1,
        // 3} under (int)A. A row whose lookup returns null is skipped, and a repeated Id is
        // overwritten through the indexer instead of throwing.
        for(int i=0; i<allKeyList.Count; i++)
        {
            data = GetRefData(allKeyList[i]);
            if(data != null && data.Type == _type)
            {
                tooltipDataTable[data.Id] = data;
            }
        }
        // Add cannot meet an existing key here, because a key already in the cache returned at the
        // top of the method.
        m_CacheDict.Add(temp_type, tooltipDataTable);
        return tooltipDataTable;
	}
}
#endregion                 

#region Package RefguildWarReward
/// <summary>
/// Keyed by id; item and itemCount have no initializer and stay null until OnGetValue runs.
/// </summary>
[NeedToExportSqlite]
public class RefguildWarReward : CatConfigDataBase<RefguildWarReward>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public int min;
	public int value;
	public System.Collections.Generic.List<int> item;
	public System.Collections.Generic.List<int> itemCount;
	public int guildMoney;
	public int guildSkillBadge;

	/// <summary>
	/// Returns null on a missing key without logging anything, so callers must check for null
	/// themselves.
	/// </summary>
	static public RefguildWarReward GetRefData(int _id)
    {
        RefguildWarReward data = null;
        data = CatConfigDataBase<RefguildWarReward>.GetDataByKey(_id, true);
        if (data == null)
        {
            return null;
        }
        return data;
	}

    /// <summary>
    /// Columns 0 to 6 map to the fields in declaration order; columns 3 and 4 are the two list
    /// strings.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        min = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        value = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        String2IntList(ref item, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        String2IntList(ref itemCount, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        guildMoney = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
        guildSkillBadge = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
    }
}
#endregion                 

#region Package Refhero_intro
/// <summary>
/// HeroAttribute has no initializer, unlike heroStyle, so it is null until OnGetValue parses column
/// 8 as floats.
/// </summary>
[NeedToExportSqlite]
public class RefheroIntro : CatConfigDataBase<RefheroIntro>, IDirectSQLiteData
{
    [PrimaryKey]
	public int actorID;
	public string NameDes;
	public string heroClass;
	public string actorRange;
	public System.Collections.Generic.List<int> heroStyle = new System.Collections.Generic.List<int>();
	public string heroDes;
	public string heroClassIcon;
	public string heroClassBg;
	public System.Collections.Generic.List<float> HeroAttribute;
	public string LoadingBG;
	public string heroTips;

	/// <summary>
	/// Logs through CatDebugger and returns null on a missing key; there is no default-row
	/// fallback.
	/// </summary>
	public static RefheroIntro GetRefData(int _id)
    {
		int temp_id = _id;
        RefheroIntro data = null;
        data = CatConfigDataBase<RefheroIntro>.GetDataByKey(temp_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefheroIntro doesn't exist key : {0}", temp_id));
        }
        return data;
	}

    /// <summary>
    /// Columns 0 to 10 follow declaration order; column 4 is an int list and column 8 a float list.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        actorID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        NameDes = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        heroClass = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        actorRange = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        String2IntList(ref heroStyle, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        heroDes = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
        heroClassIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 6);
        heroClassBg = SQLite4Unity3d.SQLite3.ColumnString(stmt, 7);
        String2FloatList(ref HeroAttribute, SQLite4Unity3d.SQLite3.ColumnString(stmt, 8));
        LoadingBG = SQLite4Unity3d.SQLite3.ColumnString(stmt, 9);
        heroTips = SQLite4Unity3d.SQLite3.ColumnString(stmt, 10);
    }
}
#endregion                 

#region Package RefignoreClikeButton
/// <summary>
/// One UI path string per id, read from a two-column table.
/// </summary>
[NeedToExportSqlite]
public class RefignoreClikeButton : CatConfigDataBase<RefignoreClikeButton>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public string buttonUiPath;

	/// <summary>
	/// A missing key logs and returns a new default row whose buttonUiPath is null.
	/// </summary>
	static public RefignoreClikeButton GetRefdata(int _socre)
    {
        RefignoreClikeButton data = null;
        data = CatConfigDataBase<RefignoreClikeButton>.GetDataByKey(_socre, true);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefignoreClikeButton doesn't exist key : {0}", _socre));
            data = new RefignoreClikeButton();
        }
        return data;
	}

    /// <summary>
    /// Copies the GetAll array into a new list on every call, in the array's order.
    /// </summary>
    static public System.Collections.Generic.List<RefignoreClikeButton> GetAllRefignoreClikeButton()
    {
        System.Collections.Generic.List<RefignoreClikeButton> tableList = new System.Collections.Generic.List<RefignoreClikeButton>();
        RefignoreClikeButton[] rows = CatConfigDataBase<RefignoreClikeButton>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }

    /// <summary>
    /// Column 0 is the key and column 1 the path.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        buttonUiPath = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
    }
}
#endregion                 

#region Package RefitemType
/// <summary>
/// Two columns: the integer key and a dropEffect string.
/// </summary>
[NeedToExportSqlite]
public class RefitemType : CatConfigDataBase<RefitemType>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public string dropEffect;

	/// <summary>
	/// Logs through UnityEngine.Debug rather than CatDebugger, and returns null on a missing key.
	/// </summary>
	public static RefitemType GetRefData(int id)
    {
		RefitemType data = null;
        data = CatConfigDataBase<RefitemType>.GetDataByKey(id, true);
        if (data == null)
        {
            UnityEngine.Debug.LogError(string.Format("RefitemType doesn't exist key : {0}", id));
        }
        return data;
	}

    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        dropEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
    }
}
#endregion                 

#region Package Refmarks
/// <summary>
/// Keyed by id, with a flag, a count limit, a float duration and an effect string.
/// </summary>
[NeedToExportSqlite]
public class Refmarks : CatConfigDataBase<Refmarks>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public bool careSource;
	public int maxTimes;
	public float duration;
	public string effectId;

	/// <summary>
	/// Logs and returns null on a missing key.
	/// </summary>
	public static Refmarks GetRefData(int _id)
    {
		int temp_id = _id;
        Refmarks data = null;
        data = CatConfigDataBase<Refmarks>.GetDataByKey(temp_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("Refmarks doesn't exist key : {0}", temp_id));
        }
        return data;
	}

    /// <summary>
    /// careSource is true only when column 1 holds exactly 1, so 0, 2 or NULL all read as false.
    /// duration is read as a double and narrowed to float, so a stored value such as 0.1 keeps only
    /// float precision.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        careSource = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1) == 1;
        maxTimes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        duration = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3);
        effectId = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
    }
}
#endregion                 

#region Package Refnotification
/// <summary>
/// Keyed by id; type comes from an enum name column, and isLoop and activated come from integer
/// flag columns.
/// </summary>
[NeedToExportSqlite]
public class Refnotification : CatConfigDataBase<Refnotification>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public NotificationType type;
	public bool isLoop;
	public bool activated;
	public string title;
	public string content;
	public int time;
	public int buildId;
	/// <summary>
	/// Returns null silently on a missing key, with no log.
	/// </summary>
	static public Refnotification GetRefData(int _id)
    {
        Refnotification data = null;
        data = CatConfigDataBase<Refnotification>.GetDataByKey(_id, true);
        if (data == null)
        {
            return null;
        }
        return data;
	}
	/// <summary>
	/// Static enumerator over every Refnotification row held by the store.
	/// </summary>
	public static System.Collections.Generic.IEnumerator<Refnotification> GetEnumerator ()
    {
        return CatConfigDataBase<Refnotification>.GetEnumeratorT();
    }

    /// <summary>
    /// Column 1 is parsed as a NotificationType name ignoring case, and an unknown name throws.
    /// isLoop and activated are true only for a stored 1.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        type = (NotificationType)System.Enum.Parse(typeof(NotificationType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
        isLoop = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2) == 1;
        activated = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3) == 1;
        title = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
        content = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
        time = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
        buildId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7);
    }
}
#endregion                 

#region Package RefquickEnter
/// <summary>
/// rewards has no initializer and stays null until OnGetValue parses column 2.
/// </summary>
[NeedToExportSqlite]
public class RefquickEnter : CatConfigDataBase<RefquickEnter>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public QuickEnterType type;
	public System.Collections.Generic.List<int> rewards;
	public int order;
	public string timesDes;

	/// <summary>
	/// A missing key logs and returns a new default row, so type holds the enum's zero value and
	/// rewards is null.
	/// </summary>
	static public RefquickEnter GetRefdata(int _socre)
    {
        RefquickEnter data = null;
        data = CatConfigDataBase<RefquickEnter>.GetDataByKey(_socre, true);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefquickEnter doesn't exist key : {0}", _socre));
            data = new RefquickEnter();
        }
        return data;
	}

    /// <summary>
    /// Returns a new list per call that holds the rows from GetAll in their order.
    /// </summary>
    static public System.Collections.Generic.List<RefquickEnter> GetAllRefquickEnter()
    {
        System.Collections.Generic.List<RefquickEnter> tableList = new System.Collections.Generic.List<RefquickEnter>();
        RefquickEnter[] rows = CatConfigDataBase<RefquickEnter>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }

    /// <summary>
    /// Column 1 is parsed as a QuickEnterType name ignoring case; an unrecognised name makes
    /// Enum.Parse throw.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        type = (QuickEnterType)System.Enum.Parse(typeof(QuickEnterType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
        String2IntList(ref rewards, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
        order = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        timesDes = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
    }
}
#endregion                 

#region Package ReftoAffinity
/// <summary>
/// Keyed by id, with one int list of hero values parsed from column 1.
/// </summary>
[NeedToExportSqlite]
public class ReftoAffinity : CatConfigDataBase<ReftoAffinity>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public System.Collections.Generic.List<int> heroList = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Logs through UnityEngine.Debug and returns null on a missing key.
	/// </summary>
	public static ReftoAffinity GetRefData(int id)
    {
		ReftoAffinity data = null;
        data = CatConfigDataBase<ReftoAffinity>.GetDataByKey(id, true);
        if (data == null)
        {
            UnityEngine.Debug.LogError(string.Format("ReftoAffinity doesn't exist key : {0}", id));
        }
        return data;
	}

    /// <summary>
    /// heroList starts empty and is filled from column 1 by String2IntList.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref heroList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
    }
}
#endregion                 

#region Package RefworldBossGuildRank
/// <summary>
/// Rows are keyed by id; GetRefdata does not search by rank, so mapping a rank to a row means
/// comparing it with the rankMin and rankMax of the rows.
/// </summary>
[NeedToExportSqlite]
public class RefworldBossGuildRank : CatConfigDataBase<RefworldBossGuildRank>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public int rankMin;
	public int rankMax;
	public int guildFund;
	public int guildMedal;

	/// <summary>
	/// A missing id logs and returns a new row with every field 0.
	/// </summary>
	static public RefworldBossGuildRank GetRefdata(int _socre)
    {
        RefworldBossGuildRank data = null;
        data = CatConfigDataBase<RefworldBossGuildRank>.GetDataByKey(_socre, true);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefworldBossGuildRank doesn't exist key : {0}", _socre));
            data = new RefworldBossGuildRank();
        }
        return data;
	}

    /// <summary>
    /// Copies the GetAll array into a fresh list, a form that can be scanned for a rank range.
    /// </summary>
    static public System.Collections.Generic.List<RefworldBossGuildRank> GetAllRefWorldBossGuildRank()
    {
        System.Collections.Generic.List<RefworldBossGuildRank> tableList = new System.Collections.Generic.List<RefworldBossGuildRank>();
        RefworldBossGuildRank[] rows = CatConfigDataBase<RefworldBossGuildRank>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }

    /// <summary>
    /// Columns 0 to 4 map to the fields in declaration order.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        rankMin = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        rankMax = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        guildFund = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        guildMedal = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
    }
}
#endregion                 

#region Package RefworldBossPersonalRank
/// <summary>
/// Same layout as the guild rank table, but with a single rewardId instead of fund and medal
/// amounts.
/// </summary>
[NeedToExportSqlite]
public class RefworldBossPersonalRank : CatConfigDataBase<RefworldBossPersonalRank>, IDirectSQLiteData
{
    [PrimaryKey]
	public int id;
	public int rankMin;
	public int rankMax;
	public int rewardId;

	/// <summary>
	/// A missing id logs and returns a new row with every field 0, never null.
	/// </summary>
	static public RefworldBossPersonalRank GetRefdata(int _socre)
    {
        RefworldBossPersonalRank data = null;
        data = CatConfigDataBase<RefworldBossPersonalRank>.GetDataByKey(_socre, true);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefworldBossPersonalRank doesn't exist key : {0}", _socre));
            data = new RefworldBossPersonalRank();
        }
        return data;
	}

    /// <summary>
    /// Copies the GetAll array into a fresh list in the array's order.
    /// </summary>
    static public System.Collections.Generic.List<RefworldBossPersonalRank> GetAllRefWorldBossPersonalRank()
    {
        System.Collections.Generic.List<RefworldBossPersonalRank> tableList = new System.Collections.Generic.List<RefworldBossPersonalRank>();
        RefworldBossPersonalRank[] rows = CatConfigDataBase<RefworldBossPersonalRank>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }

    /// <summary>
    /// Columns 0 to 3 map to id, rankMin, rankMax and rewardId.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        rankMin = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        rankMax = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        rewardId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
    }
}
#endregion                 

#region Package StageData
/// <summary>
/// A stage row with scene names, a spawn transform, id lists and completion settings. It is filled
/// from SQLite through OnGetValue or from a SoStageData asset through LoadFromSO, and the two paths
/// fill different sets of fields.
/// </summary>
public class StageData : CatConfigDataBase<StageData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;

    public string stageName;

    public string sceneName;

    public string roamAnimation;

    public UnityEngine.Vector3 playerPosition;

    public UnityEngine.Vector3 playerRotation;

    public System.Collections.Generic.List<int> doorIds = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> triggerIds = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> unitDataIds = new System.Collections.Generic.List<int>();

    public string levelInfo;

    public CompleteType completeType;

    public string arguments;

    public float LimitTime;

    /// <summary>
    /// Starts as LevelChallenge; OnGetValue overwrites it from column 13, and LoadFromSO from the
    /// asset.
    /// </summary>
    public EDungeonType dungeonType = EDungeonType.LevelChallenge;

    public System.Collections.Generic.List<string> wayPoints = new System.Collections.Generic.List<string>();

    public string EnvironmentAreaName;

    public int DefaultSpaceTimeType;

    public System.Collections.Generic.List<int> TargetIDs = new System.Collections.Generic.List<int>();

    public int Id_Server;

    /// <summary>
    /// Marked Ignore and filled by neither OnGetValue nor LoadFromSO in this class; only
    /// UnitEventIDs below comes from the table.
    /// </summary>
    [Ignore]
    public System.Collections.Generic.List<UnitEventData> UnitEvents = new System.Collections.Generic.List<UnitEventData>();

    public System.Collections.Generic.List<int> UnitEventIDs = new System.Collections.Generic.List<int>();

    public string guideDataName;
    
    public int ProtectTargetUnitID;
    
    public float OverTime;

    public UnityEngine.Vector3 Destination;

    public bool IsCanAttack;

    public System.Collections.Generic.List<int> trapIdList = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> sceneBuffIdList = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> navigationPathIdList = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> TornadoIdList = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> PowderKegIdList = new System.Collections.Generic.List<int>();

    public UnityEngine.Vector3 BossDeathPos;

    /// <summary>
    /// Returns the store's result directly with no log and no fallback, so callers must handle a
    /// missing id.
    /// </summary>
    public static StageData GetRefData(int _id)
    {
        return CatConfigDataBase<StageData>.GetDataByKey(_id, true);
    }

    // 从scriptableObject加载数据
    public void LoadFromSO(SoStageData _data)
    {
        // Copies scalar fields and appends wayPoints and TargetIDs with AddRange, so a second call
        // on the same instance duplicates those entries. LimitTime, doorIds, triggerIds,
        // unitDataIds, UnitEventIDs and the trap, buff, path, tornado and powder-keg lists are not
        // assigned here and keep their earlier values.
        this.Id = _data.Id;
        this.stageName = _data.stageName;
        this.sceneName = _data.sceneName;
        this.guideDataName = _data.guideDataName;
        this.roamAnimation = _data.roamAnimation;
        this.playerPosition = _data.playerPosition;
        this.playerRotation = _data.playerRotation;
        this.levelInfo = _data.levelInfo;
		this.completeType = _data.completeType;
        this.wayPoints.AddRange(_data.wayPoints);
        this.arguments = _data.arguments;
        this.EnvironmentAreaName = _data.EnvironmentAreaName;
        this.DefaultSpaceTimeType = _data.DefaultSpaceTimeType;
        TargetIDs.AddRange(_data.TargetIDs);
        this.Id_Server = _data.Id_Server;
        this.ProtectTargetUnitID = _data.ProtectTargetUnitID;
        this.OverTime = _data.OverTime;
        this.Destination = _data.Destination;
        this.IsCanAttack = _data.IsCanAttack;
        dungeonType = _data.dungeonType;
        this.BossDeathPos = _data.BossDeathPos;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        // Column order differs from declaration order: LimitTime is column 9, and the door,
        // trigger and unit id lists are columns 10 to 12 though declared earlier, so index changes
        // must follow the table, not this class.
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        stageName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        sceneName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        roamAnimation = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        // Both transform columns are strings converted by String2Vector3; rotation is stored as a
        // Vector3 like position.
        playerPosition = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        playerRotation = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        levelInfo = SQLite4Unity3d.SQLite3.ColumnString(stmt, 6);
        // Column 7 is parsed as a CompleteType name ignoring case, and an unknown name throws
        // before the later columns are read.
        completeType = (CompleteType)System.Enum.Parse(typeof(CompleteType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 7), true);
        arguments = SQLite4Unity3d.SQLite3.ColumnString(stmt, 8);
        LimitTime = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 9);
        String2IntList(ref doorIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 10));
        String2IntList(ref triggerIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 11));
        String2IntList(ref unitDataIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 12));
        // Replaces the LevelChallenge default with the parsed column 13 name.
        dungeonType = (EDungeonType)System.Enum.Parse(typeof(EDungeonType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 13), true);
        // wayPoints is kept as strings; String2StringList splits column 14 into the list.
        String2StringList(ref wayPoints, SQLite4Unity3d.SQLite3.ColumnString(stmt, 14));
        EnvironmentAreaName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 15);
        DefaultSpaceTimeType = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 16);
        String2IntList(ref TargetIDs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 17));
        Id_Server = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 18);
        // Only the event ids are loaded; UnitEvents itself is left as it was.
        String2IntList(ref UnitEventIDs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 19));
        guideDataName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 20);
        ProtectTargetUnitID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 21);
        OverTime = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 22);
        Destination = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 23));
        // IsCanAttack is true only when column 24 holds exactly 1.
        IsCanAttack = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 24) == 1;
        String2IntList(ref trapIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 25));
        String2IntList(ref sceneBuffIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 26));
        String2IntList(ref navigationPathIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 27));
        String2IntList(ref TornadoIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 28));
        String2IntList(ref PowderKegIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 29));
        // The last column, 30, is converted to a Vector3 like the other positions.
        BossDeathPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 30));
    }
}
#endregion
#region Package StageSceneBuffData

/// <summary>
/// Holds a list of scene buff ids and a position for each Id; guid is marked Ignore and set by
/// neither loader here.
/// </summary>
public class StageSceneBuffData : CatConfigDataBase<StageSceneBuffData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;

    public System.Collections.Generic.List<int> SceneBuffId = new System.Collections.Generic.List<int>();

    public UnityEngine.Vector3 Position;

    //block唯一标志
    [Ignore]
    public string guid;

    /// <summary>
    /// Columns 0 to 2 are the key, the buff id list string and the position string.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref SceneBuffId, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        Position = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
    }

    /// <summary>
    /// Returns the store's result directly, with no log on a missing id.
    /// </summary>
    public static StageSceneBuffData GetRefData(int _id)
    {
        return CatConfigDataBase<StageSceneBuffData>.GetDataByKey(_id, true);
    }

    // 从scriptableObject加载数据
    public void LoadFromSO(SoStageData.SoStageSceneBuffData _data)
    {
        // AddRange appends, so a second call adds the asset's buff ids again instead of replacing
        // them; guid is left untouched.
        this.Id = _data.Id;
        SceneBuffId.AddRange(_data.SceneBuffId);
        this.Position = _data.Position;

    }
}
#endregion
#endregion
