/*
 * Describes one door placed in a stage: its prefab, transform, owning stage, starting state and
 * two flags. A row is filled either from a stage asset entry through LoadFromSO or from a SQLite
 * statement through OnGetValue. Both paths set the same ten fields. guid is marked Ignore and
 * neither path sets it.
 */
using System;
using UnityEngine;

public class DoorData : CatConfigDataBase<DoorData>, IDirectSQLiteData {
    //编号
    [PrimaryKey]
    public int Id;
    //名字
    public string Name;
    //预制体
    public string Prefab;
    //坐标
    public Vector3 Position;
    //欧拉角
    public Vector3 EulerAngles;
    //缩放
    public Vector3 Scale;
    //所属的关卡of序号
    public int StageId;
    //门默认状态
    public DoorState State;
    //opendoor后删除的碰撞
    public bool DeleteColliderAfterOpen;
    //是否是空天门
    public bool IsAirDoor;

    [Ignore]
    public string guid;

    public DoorData() {
    }
    public static DoorData GetRefData(int _id) {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoDoorData _data) {
        Id = _data.Id;
        Name = _data.Name;
        Prefab = _data.Prefab;
        Position = _data.Position;
        EulerAngles = _data.EulerAngles;
        Scale = _data.Scale;
        StageId = _data.StageId;
        State = _data.State;
        DeleteColliderAfterOpen = _data.DeleteColliderAfterOpen;
        IsAirDoor = _data.IsAirDoor;
    }

    public void OnGetValue (IntPtr stmt) {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        Prefab = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        Position = CatConfigDataBase<DoorData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        EulerAngles = CatConfigDataBase<DoorData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        Scale = CatConfigDataBase<DoorData>.String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        StageId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
        // The state column holds the enum member name as text. The parse ignores case, so a name
        // that differs only in letter case still matches. A name that matches no DoorState member
        // makes Enum.Parse throw.
        State = (DoorState)Enum.Parse(typeof(DoorState), SQLite4Unity3d.SQLite3.ColumnString(stmt, 7), true);
        // Only the integer 1 counts as true; 0, 2 or any other value gives false.
        DeleteColliderAfterOpen = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8) == 1;
        IsAirDoor = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9) == 1;
    }
}
