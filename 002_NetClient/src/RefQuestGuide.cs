using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 任务指引
/// The guide steps in id order, each pointing at the main line quest it highlights. The
/// last step marks the end of the guide.
/// </summary>
[NeedToExportSqlite]
public class RefQuestGuide : CatConfigDataBase<RefQuestGuide>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public int questId;

    static List<int> allGuide;

    public RefQuestGuide()
    {
    }

    /// <summary>
    /// Null for a missing id, after logging it.
    /// </summary>
    public static RefQuestGuide GetRefData(int _id)
    {
        RefQuestGuide data = CatConfigDataBase<RefQuestGuide>.GetDataByKey(_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefQuestGuide doesn't exist key : {0}", _id));
        }
        return data;
    }

    /// <summary>
    /// Every guide id in rising order. Built once and shared; callers must not change it.
    /// </summary>
    public static List<int> GetAllGuide()
    {
        if (allGuide == null)
        {
            allGuide = new List<int>();
            RefQuestGuide[] all = GetAll();
            for (int i = 0; i < all.Length; i++)
            {
                allGuide.Add(all[i].id);
            }
            allGuide.Sort();
        }
        return allGuide;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        questId = SQLite3.ColumnInt(stmt, 1);
    }
}
