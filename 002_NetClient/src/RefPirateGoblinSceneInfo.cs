/// <summary>
/// Holds one scene placement, made of an id, a position and a Y rotation, read from SQLite.
/// GetRefData looks the placement up by id and returns null, with a logged warning, when it is
/// missing.
/// </summary>
[NeedToExportSqliteAttribute]
public class RefPirateGoblinSceneInfo : CatConfigDataBase<RefPirateGoblinSceneInfo>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public UnityEngine.Vector3 position;
    public float RotationY;

    public static RefPirateGoblinSceneInfo GetRefData(int _id)
    {
        RefPirateGoblinSceneInfo _data = null;

        _data = GetDataByKey(_id, true);

        if(_data == null)
        {
            CatDebugger.LogWarning(string.Format("RefPirateGoblinSceneInfo doesn't exist key : {0}",_id));
        }
        return _data;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        // The position is stored as a string column and parsed into a Vector3.
        position = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        RotationY = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 2);

    }
}
