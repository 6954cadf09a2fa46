/*
 * Holds one stage trap record. It is filled either from a SQLite row through OnGetValue or from a
 * SoStageData.SoStageTrapData asset through LoadFromSO, and GetRefData looks it up by Id through
 * the base class.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

public class StageTrapData : CatConfigDataBase<StageTrapData>, IDirectSQLiteData
{

    [PrimaryKey]
    public int Id;
    public int trapId;
    public string Name;
    public EFighterType FighterType;
    public Vector3 Position;
    public Vector3 Direction;
    public Vector3 scale;
	/// <summary>
	/// The SQLite mapping skips this field, and neither loader here assigns it.
	/// </summary>
	[Ignore]
	public string guid;

    public StageTrapData()
    {

    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        trapId = SQLite3.ColumnInt(stmt, 1);
        Name = SQLite3.ColumnString(stmt, 2);
        // Enum.Parse with ignoreCase true accepts the name in any case, but it throws on a name
        // that is not in EFighterType, so one bad cell stops the read.
        FighterType = (EFighterType)Enum.Parse(typeof(EFighterType), SQLite3.ColumnString(stmt, 3),true);
        Position = String2Vector3(SQLite3.ColumnString(stmt, 4));
        Direction = String2Vector3(SQLite3.ColumnString(stmt, 5));
        scale = String2Vector3(SQLite3.ColumnString(stmt, 6));
    }


    public void LoadFromSO(SoStageData.SoStageTrapData _data)
    {
        Id = _data.Id;
        trapId = _data.trapId;
        Name = _data.Name;
        FighterType = _data.FighterType;
        Position = _data.Position;
        Direction = _data.Direction;
        scale = _data.scale;
    }


    public static StageTrapData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }
}
