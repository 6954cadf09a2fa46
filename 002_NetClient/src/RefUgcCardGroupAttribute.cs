using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcCardGroupAttribute.cs
/// 类名：RefUgcCardGroupAttribute, 
/// 详细：csv数据共 6列 (从第0列至第5列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int ID 
/// [1]:(用于内置数据库) UGCCardGroupType ReachType 
/// [2]:(用于内置数据库) string ReachDes 
/// [3]:(用于内置数据库) int ReachCondition 
/// [4]:(用于内置数据库) List<ActorPropertyType> AttrList 
/// [5]:(用于内置数据库) List<int> ValueList 
/// </summary>
[NeedToExportSqlite]
public class RefUgcCardGroupAttribute : CatConfigDataBase<RefUgcCardGroupAttribute>, IDirectSQLiteData

{
    #region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int ID;
    public UGCCardGroupType ReachType;
    public string ReachDes;
    public int ReachCondition;
    public List<ActorPropertyType> AttrList;
    public List<int> ValueList;
    #endregion

    #region Methods.

    public static RefUgcCardGroupAttribute GetRefData(int _id)
    {
        RefUgcCardGroupAttribute data = null;
        data = GetDataByKey(_id);
        return data;
    }

    public static List<int> GetAllRefdataId()
    {
        var ret = new List<int>();
        var dataList = GetAll();
        for (int i = 0; i < dataList.Length; i++)
        {
            ret.Add(dataList[i].ID);
        }
        return ret;
    }

    static Dictionary<UGCCardGroupType, List<RefUgcCardGroupAttribute>> condtionRefdataDict;

    /// <summary>
    /// 按类型和达成条件查找派系
    /// </summary>
    /// <param name="_type">派系类型</param>
    /// <param name="_condition">派系达成条件</param>
    /// <returns></returns>
    public static RefUgcCardGroupAttribute GetReachedCondition(UGCCardGroupType _type, int _condition)
    {
        RefUgcCardGroupAttribute data = null;

        if (condtionRefdataDict == null)
        {
            BuildCondtionRefdataDict();
        }

        var list = condtionRefdataDict[_type];

        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i].ReachCondition <= _condition)
            {
                data = list[i];
                break;
            }
        }

        return data;
    }

    /// <summary>
    ///  按类型和达成条件查找【下个级别】的派系
    /// </summary>
    /// <param name="_type">派系类型</param>
    /// <param name="_condition">派系达成条件</param>
    /// <returns></returns>
    public static RefUgcCardGroupAttribute GetNextCondition(UGCCardGroupType _type, int _condition)
    {
        RefUgcCardGroupAttribute data = null;

        if (condtionRefdataDict == null)
        {
            BuildCondtionRefdataDict();
        }

        var list = condtionRefdataDict[_type];
        data = list[list.Count - 1];
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ReachCondition > _condition)
            {
                data = list[i];
                break;
            }
        }

        return data;
    }

    static void BuildCondtionRefdataDict()
    {
        condtionRefdataDict = new Dictionary<UGCCardGroupType, List<RefUgcCardGroupAttribute>>();

        var ids = GetAllRefdataId();
        RefUgcCardGroupAttribute data = null;
        List<RefUgcCardGroupAttribute> list;
        for (int i = 0; i < ids.Count; ++i)
        {
            data = GetRefData(ids[i]);
            if (!condtionRefdataDict.TryGetValue(data.ReachType, out list))
            {
                var newList = new List<RefUgcCardGroupAttribute>();
                condtionRefdataDict[data.ReachType] = newList;
                list = newList;
            }
            list.Add(data);
        }
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        ID = SQLite3.ColumnInt(stmt, 0);
        ReachType = (UGCCardGroupType)Enum.Parse(typeof(UGCCardGroupType), SQLite3.ColumnString(stmt, 1), true);
        ReachDes = SQLite3.ColumnString(stmt, 2);
        ReachCondition = SQLite3.ColumnInt(stmt, 3);
        String2List(ref AttrList, SQLite3.ColumnString(stmt, 4), typeof(ActorPropertyType));
        String2IntList(ref ValueList, SQLite3.ColumnString(stmt, 5));

        //! GetValue End !//
    }

    #endregion
}
