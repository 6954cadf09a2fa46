/*
 * Holds one navigation path point: an id, a group id and a world position. It is loaded either
 * from a stage asset entry or from a SQLite row whose third column is position text converted by
 * String2Vector3.
 */
using System;
using UnityEngine;

public class NavigationPathData : CatConfigDataBase<NavigationPathData>,IDirectSQLiteData {
    [PrimaryKey]
    public int id;
    public int groupId;
    public Vector3 position;

    public NavigationPathData() {
    }
    public static NavigationPathData GetRefData(int _id) {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoNavigationPathData _data) {
        this.id = _data.id;
        this.groupId = _data.groupId;
        this.position = _data.position;
    }

    public void OnGetValue(IntPtr stmt) {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        groupId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        position = CatConfigDataBase<NavigationPathData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
    }
}
