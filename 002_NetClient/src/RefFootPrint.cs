/*
 * Maps a player model and ground material to left and right footprint effect names and their
 * scales, stored as SQLite rows and read by OnGetValue. GetHeroFootPrint builds the row id from
 * the model id and the material, then calls GetRefData. GetRefData logs an error and returns a
 * default instance when no row matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFootPrint : CatConfigDataBase<RefFootPrint>, IDirectSQLiteData {
    
    [PrimaryKey]
    public int Id;
    
    public int PlayerId;
    
    public int groundMaterial;
    
    public string FootPrintEffectLeft;
    
    public float FootPrintEffectLeftScale;
    
    public string FootPrintEffectRight;
    
    public float FootPrintEffectRightScale;

    public RefFootPrint() { }

    /// <summary>
    /// 由ID获取Ref数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static RefFootPrint GetRefData(int id)
    {
        RefFootPrint data = null;
        data = GetDataByKey(id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefFootPrint doesn't exist key : {0}", id));
            data = new RefFootPrint();
        }
        return data;
    }

    [Obsolete("废弃")]
    public static List<RefFootPrint> GetHeroAllFootPrint(int playerId)
    {
        return null;

    }
    /// <summary>
    /// 获取英雄地表脚印
    /// </summary>
    /// <param name="_modelId"></param>
    /// <param name="_groundMaterial"></param>
    /// <returns></returns>
    public static RefFootPrint GetHeroFootPrint(int _modelId, GroundMaterial _groundMaterial)
    {
        // The key puts the model id in the hundreds and the material in the last two digits: model
        // 12 on material 3 gives key 1203. Keys stay distinct only while the material value is
        // below 100.
        int key = _modelId * 100 + (int)_groundMaterial;
        return GetRefData(key);
    }

    [Obsolete("废弃")]
    private static void BuildPlayerFootEffectDict()
    {
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        this.PlayerId = SQLite3.ColumnInt(stmt, 1);
        this.groundMaterial = SQLite3.ColumnInt(stmt, 2);
        this.FootPrintEffectLeft = SQLite3.ColumnString(stmt, 3);
        // Both scales are stored as doubles and narrowed to float.
        this.FootPrintEffectLeftScale = (float)SQLite3.ColumnDouble(stmt, 4);
        this.FootPrintEffectRight = SQLite3.ColumnString(stmt, 5);
        this.FootPrintEffectRightScale = (float)SQLite3.ColumnDouble(stmt, 6);
    }
}
