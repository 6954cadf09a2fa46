/*
 * Holds the walk and run effect names and a walk sound event for one ground material, read from a
 * SQLite row. GetRefData looks a row up by id, and GetAllFootEffect returns the whole table.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFootEffect : CatConfigDataBase<RefFootEffect>, IDirectSQLiteData {
    
    [PrimaryKey]
    public int Id;
    
    public int GroundMaterial;
    
    public string WalkEffect;
    
    public string RunEffect;
    
    public string WalkSoundEvent;

    public RefFootEffect() { }

    /// <summary>
    /// 由ID获取Ref数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefFootEffect GetRefData(int _id)
    {
        RefFootEffect data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefFootEffect doesn't exist key : {0}", _id));
            data = new RefFootEffect();
        }
        return data;
    }

    public static RefFootEffect[] GetAllFootEffect()
    {
        // A thin pass-through to the base class's GetAll.
        return GetAll();
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        this.GroundMaterial = SQLite3.ColumnInt(stmt, 1);
        this.WalkEffect = SQLite3.ColumnString(stmt, 2);
        this.RunEffect = SQLite3.ColumnString(stmt, 3);
        this.WalkSoundEvent = SQLite3.ColumnString(stmt, 4);
    }
}
