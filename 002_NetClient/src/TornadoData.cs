/*
 * Holds one tornado record. It is filled from a SQLite row by OnGetValue or from a
 * SoStageData.SoTornadoData asset by LoadFromSO, and GetRefData fetches it by Id through the base
 * class.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

public class TornadoData : CatConfigDataBase<TornadoData>, IDirectSQLiteData
{

	[PrimaryKey]
	public int Id;
	public Vector3 OriginPos;
	public Vector3 TargetPos;
	public Vector3 Scale;
	public float duration;
	public int type;
	public float radius;
	public float delayTime;
	public float controlTime;
	[Ignore]
	public string guid;

	public static TornadoData GetRefData(int _id)
	{
		return GetDataByKey(_id);
	}

	public TornadoData()
    {
    }

    public void LoadFromSO(SoStageData.SoTornadoData _data)
    {
        Id = _data.Id;
        OriginPos = _data.OriginPos;
        TargetPos = _data.TargetPos;
        Scale = _data.Scale;
        duration = _data.duration;
        type = _data.type;
        radius = _data.radius;
        delayTime = _data.delayTime;
        controlTime = _data.controlTime;
    }

    public void OnGetValue(IntPtr stmt)
    {
        // Columns are read at fixed indices: 0 is Id, 1 to 3 are the three vectors stored as
        // strings, and 4 to 8 are the numeric settings. The query must return them in that order.
        Id = SQLite3.ColumnInt(stmt, 0);
        OriginPos = String2Vector3(SQLite3.ColumnString(stmt, 1));
        TargetPos = String2Vector3(SQLite3.ColumnString(stmt, 2));
        Scale = String2Vector3(SQLite3.ColumnString(stmt, 3));
        // Float columns are read as double and narrowed to float, so they keep only single
        // precision; for example, 0.1 becomes about 0.100000001.
        duration = (float) SQLite3.ColumnDouble(stmt, 4);
        type = SQLite3.ColumnInt(stmt, 5);
        radius = (float) SQLite3.ColumnDouble(stmt, 6);
        delayTime = (float) SQLite3.ColumnDouble(stmt, 7);
        controlTime = (float) SQLite3.ColumnDouble(stmt, 8);
    }
	
}
