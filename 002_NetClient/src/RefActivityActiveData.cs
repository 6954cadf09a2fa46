/*
 * Describes one activity task row: a type, a required id and amount, reward lists and a
 * description id, read from a SQLite row. GetRefData never returns null, because it substitutes a
 * new empty instance when the key is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityActiveData : CatConfigDataBase<RefActivityActiveData>, IDirectSQLiteData {
    /// <summary>
    /// Id
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>
    /// Type
    /// </summary>
    public String Type;
    /// <summary>
    /// RequireId
    /// </summary>
    public int RequireId;
    /// <summary>
    /// RequireNum
    /// </summary>
    public int RequireNum;
    /// <summary>
    /// RewardList
    /// </summary>
    public List<string> RewardList;
    /// <summary>
    /// RewardListNum
    /// </summary>
    public List<string> RewardListNum;
    /// <summary>
    /// DesId
    /// </summary>
    public int DesId;


	public RefActivityActiveData() {
		
	}

	public static RefActivityActiveData GetRefData(int _id) {
		RefActivityActiveData data = null;
        data = GetDataByKey(_id);
        // A missing key gives a fresh instance with Id 0, null strings and null lists rather than
        // null. Callers can recognise a miss only by those defaults and must guard the lists.
        if (data== null) {
            data = new RefActivityActiveData();

        }
		return data;
	}


	public void OnGetValue(IntPtr stmt) {
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		Type = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		RequireId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		RequireNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        
        String RewardListStrValue = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
        // Reward ids and counts are kept as string lists here, unlike the int lists of the other
        // reward tables.
        CatConfigDataBase<RefActivityActiveData>.String2StringList(ref this.RewardList, RewardListStrValue);
        String RewardListNumStrValue = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
        CatConfigDataBase<RefActivityActiveData>.String2StringList(ref this.RewardListNum, RewardListNumStrValue);

        DesId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
	}
}
