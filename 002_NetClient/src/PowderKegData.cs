/*
 * Describes one powder keg placed in a stage: its transform, attack radius and damage percentage.
 * LoadFromSO copies a stage asset entry and OnGetValue reads a SQLite row, and both set the same
 * six fields. guid is excluded with Ignore and neither path sets it.
 */
using System;
using UnityEngine;

public class PowderKegData : CatConfigDataBase<PowderKegData>, IDirectSQLiteData {

    //编号
    [PrimaryKey]
    public int Id;
    //坐标
    public Vector3 Pos;
    //欧拉角
    public Vector3 Eur;
    //缩放
    public Vector3 Scale;
    //范围
    public float AttackRadius;
    //伤害占比百分比
    public float damagePer;

    [Ignore]
    public string guid;

    public PowderKegData() {
    }
    public static PowderKegData GetRefData(int _id) {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoPowderKegData _data) {
        Id = _data.Id;
        Pos = _data.Pos;
        Eur = _data.Eur;
        Scale = _data.Scale;
        AttackRadius = _data.AttackRadius;
        damagePer = _data.damagePer;
    }

    public void OnGetValue (IntPtr stmt) {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Pos = CatConfigDataBase<PowderKegData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        Eur = CatConfigDataBase<PowderKegData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
        Scale = CatConfigDataBase<PowderKegData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        // The two real columns are read as double and narrowed to float, so values needing more
        // than float precision are rounded.
        AttackRadius = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 4);
        damagePer = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 5);
    }
}
