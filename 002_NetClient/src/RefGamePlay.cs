/*
 * Describes each play mode as a SQLite row: its PlayModeType, a game object name, a box collider
 * size parsed into a Vector3, a fight music event, a linked function id and display strings. A row
 * can be fetched by numeric id, which falls back to a default instance, or by game object name,
 * which scans the whole table and returns null if nothing matches. GetAllGamePlay lists every id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefGamePlay : CatConfigDataBase<RefGamePlay>, IDirectSQLiteData {
   
    [PrimaryKey]
    public int id;
    
    public PlayModeType type;
    
    public string goName;

    public Vector3 BoxColliderSize;

    public string Fightmusicevent;
    
    public int functionID;

    public string gamePlayName;

    public string mesh;

    public RefGamePlay() { }


    public static RefGamePlay GetRefData(int _id) {
        RefGamePlay data = null;

        data = GetDataByKey(_id);

        // A missing id is logged and answered with a default instance, whose type is the enum's
        // zero value and whose strings are null.
        if(data == null) {
            CatDebugger.LogError(string.Format("RefGamePlay doesn't exist key : {0}", _id));
            data = new RefGamePlay();
        }
        return data;
    }

    /// <summary>
    /// Obtains all RefGamePlay data ids.
    /// </summary>
    /// <returns>The all game play.</returns>
    public static List<int> GetAllGamePlay() {
        List<int> list = new List<int>();
        RefGamePlay[] arr = GetAll();
        for(int i = 0; i < arr.Length; i++) {
            list.Add(arr[i].id);
        }

        return list;
    }

    public static RefGamePlay GetRefData(string goName) {
        RefGamePlay data = null;

        var refGameplays = GetEnumerator();
        // The scan walks the table in enumeration order and keeps the first row whose goName
        // equals the argument, using an ordinal, case-sensitive comparison.
        while(refGameplays.MoveNext()) {
            RefGamePlay gp = refGameplays.Current;
            if(gp.goName.Equals(goName)) {
                data = gp;
                break;
            }
        }

        if(data == null) {
            CatDebugger.LogError(string.Format("RefGamePlay doesn't exist key : {0}", goName));
        }

        return data;
    }

    public static IEnumerator<RefGamePlay> GetEnumerator() {
        return GetEnumeratorT();
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        this.id = SQLite3.ColumnInt(stmt, 0);
        // Enum.Parse ignores letter case and throws if the text names no PlayModeType member.
        this.type = (PlayModeType)Enum.Parse(typeof(PlayModeType), SQLite3.ColumnString(stmt, 1), true);
        this.goName = SQLite3.ColumnString(stmt, 2);
        this.BoxColliderSize = String2Vector3(SQLite3.ColumnString(stmt, 3));
        this.Fightmusicevent = SQLite3.ColumnString(stmt, 4);
        this.functionID = SQLite3.ColumnInt(stmt, 5);
        this.gamePlayName = SQLite3.ColumnString(stmt, 6);
        this.mesh = SQLite3.ColumnString(stmt, 7);
    }
}
