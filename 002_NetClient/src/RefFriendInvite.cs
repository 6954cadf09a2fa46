/*
 * Holds one friend-invite reward entry read from a SQLite row: its type, a description key, a
 * required count, a reward id and two number lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFriendInvite : CatConfigDataBase<RefFriendInvite> ,IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
   
    public FriendInviteType type;
   
    public string desKey;
   
    public int requireNum;

    public int rewardId;
   
    public List<int> palyerNum;
   
    public List<int> rewardNum;

    public RefFriendInvite() { }

    public static RefFriendInvite GetRefData(int _id)
    {
        RefFriendInvite data = null;
        data = GetDataByKey(_id);
        // No log is written here, so a missing id quietly gives a default instance with zero
        // counts and null lists.
        if (data == null)
        {
            data = new RefFriendInvite();
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // The type column holds an enum name matched without regard to letter case. A name that is
        // not a FriendInviteType member makes Enum.Parse throw out of OnGetValue.
        type = (FriendInviteType)Enum.Parse(typeof(FriendInviteType),SQLite3.ColumnString(stmt, 1),true);
        desKey = SQLite3.ColumnString(stmt, 2);
        requireNum = SQLite3.ColumnInt(stmt, 3);
        rewardId = SQLite3.ColumnInt(stmt, 4);
        String2IntList(ref palyerNum, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref rewardNum, SQLite3.ColumnString(stmt, 6));
    }
}
