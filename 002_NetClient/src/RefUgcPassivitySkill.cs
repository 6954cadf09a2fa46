using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcPassivitySkill.cs
/// 类名：RefUgcPassivitySkill, 
/// 详细：csv数据共 9列 (从第0列至第8列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int Id 
/// [1]:(用于内置数据库) int SkillId 
/// [2]:(用于内置数据库) int Level 
/// [3]:(用于内置数据库) List<UGCPassvitySkillType> TypeList 
/// [4]:(用于内置数据库) List<int> IsPer 
/// [5]:(用于内置数据库) List<int> Value 
/// [6]:(用于内置数据库) string Icon 
/// [7]:(用于内置数据库) string Name 
/// [8]:(用于内置数据库) string Des 
/// </summary>
[NeedToExportSqlite]
public class RefUgcPassivitySkill : CatConfigDataBase<RefUgcPassivitySkill>, IDirectSQLiteData

{
	#region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int Id;
    public int SkillId;
    public int Level;
    public List<UGCPassvitySkillType> TypeList;
    public List<int> IsPer;
    public List<int> Value;
    public string Icon;
    public string Name;
    public string Des;

    #endregion
    #region Methods.

	static Dictionary<int, int> keyToId = null;

    public static RefUgcPassivitySkill GetRefdata(int _id)
    {
        RefUgcPassivitySkill data = null;
        data = GetDataByKey(_id);
        return data;
    }

    /// <summary>
    /// 以技能Id和技能等级为参数 //id = (heroId*10000) + (90+index)*100 + level
    /// </summary>
    /// <param name="_heroId">英雄Id 8位数</param>
    /// <param name="_index"> 1 or 2</param>
    /// <param name="_level"> 1 or 2</param>
    /// <returns></returns>
    public static RefUgcPassivitySkill GetRefdata(int _heroId, int _index, int _level)
    {
        RefUgcPassivitySkill data = null;
		if (keyToId == null)
		{
			keyToId = new Dictionary<int, int>();
			BuildIdDict();
		}

		int p_Key = 0;

		p_Key = _heroId * 10000 + (90 + _index) * 100 + _level;

		if (keyToId.ContainsKey(p_Key))
		{
			int id = keyToId[p_Key];

			data = GetRefdata(id);
		}
		else
		{ 
		    CatDebugger.LogWarning("RefUgcPassivitySkill.GetRefdata() => Key : " + p_Key + "不存在");
		}
        return data;
    }

    private static List<int> BuildIdDict()
    {
        var ret = new List<int>();
        var dataList = GetAll();
        for (int i = 0; i < dataList.Length; i++)
        {
            ret.Add(dataList[i].Id);
        }

        RefUgcPassivitySkill p_Skill = null;
        for (int i = 0; i < ret.Count; i++)
        {
            p_Skill = GetRefdata(ret[i]);
            keyToId[p_Skill.SkillId * 100 + p_Skill.Level] = ret[i];
        }
        
        return ret;
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        Id = SQLite3.ColumnInt(stmt, 0);
        SkillId = SQLite3.ColumnInt(stmt, 1);
        Level = SQLite3.ColumnInt(stmt, 2);
        String2List(ref TypeList, SQLite3.ColumnString(stmt, 3), typeof(UGCPassvitySkillType));
        String2IntList(ref IsPer, SQLite3.ColumnString(stmt, 4));
        String2IntList(ref Value, SQLite3.ColumnString(stmt, 5));
        Icon = SQLite3.ColumnString(stmt, 6);
        Name = SQLite3.ColumnString(stmt, 7);
        Des = SQLite3.ColumnString(stmt, 8);

        //! GetValue End !//
    }

    #endregion
}
