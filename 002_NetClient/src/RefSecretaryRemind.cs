/*
 * Reminder rows with a description and a weight list, looked up by id or listed as ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;


[NeedToExportSqlite]
public class RefSecretaryRemind : CatConfigDataBase<RefSecretaryRemind>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public string des;
    public List<int> weight;

    static public RefSecretaryRemind GetRefData(int _id)
    {
        // There is no fallback here, so the lookup result is returned as it is and callers must
        // check it for null.
        return GetDataByKey(_id, true);
    }

    static public List<int> GetAllsecretaryRemind()
    {
        List<int> tempList = new List<int>();

        // The ids follow GetAll's order, and with no rows the list is empty.
        RefSecretaryRemind[] datas = RefSecretaryRemind.GetAll();
        for (int j = 0; j < datas.Length; j++)
        {
            tempList.Add(datas[j].id);
        }
        return tempList;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        des = SQLite3.ColumnString(stmt, 1);
        String2IntList(ref weight, SQLite3.ColumnString(stmt, 2));
    }
}
