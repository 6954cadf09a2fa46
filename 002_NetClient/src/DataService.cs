using System.IO;
using UnityEngine;
using SQLite4Unity3d;

/// <summary>
/// 配置数据库服务
/// One SQLite connection to a config database file. The file is looked up by name
/// in the local data folder (Application.persistentDataPath, where downloaded data is kept) and
/// then among the data installed with the game (Application.streamingAssetsPath). Each table is
/// named after its class, with the class's fields as columns.
/// </summary>
public class DataService
{
    SQLiteConnection connection;

    public SQLiteConnection Connection
    {
        get { return connection; }
    }

    /// <summary>
    /// True while the connection is open and no transaction is pending, so closing it loses
    /// nothing.
    /// </summary>
    public bool IsDone
    {
        get { return connection != null && !connection.IsInTransaction; }
    }

    /// <summary>
    /// Opens _dbName. With _createIfMissing (the designer tools) a file found nowhere is created
    /// in the local data folder; without it (the game) a file found nowhere makes the open fail.
    /// </summary>
    public DataService(string _dbName, bool _createIfMissing = true)
    {
        string dbPath = FindDatabase(_dbName, _createIfMissing);
        SQLiteOpenFlags flags = SQLiteOpenFlags.ReadWrite;
        if (_createIfMissing)
        {
            flags |= SQLiteOpenFlags.Create;
        }
        CatDebugger.Log("DataService open " + dbPath);
        connection = new SQLiteConnection(dbPath, flags);
    }

    static string FindDatabase(string _dbName, bool _createIfMissing)
    {
        string localPath = Path.Combine(Application.persistentDataPath, _dbName);
        if (File.Exists(localPath))
        {
            return localPath;
        }
        string installedPath = Path.Combine(Application.streamingAssetsPath, _dbName);
        if (File.Exists(installedPath) || !_createIfMissing)
        {
            return installedPath;
        }
        return localPath;
    }

    public TableMapping GetMapping<T>()
    {
        return connection.GetMapping<T>();
    }

    /// <summary>
    /// Reads the row whose primary key is _key into _t; with no such row _t is Reset, which marks
    /// it absent (its key becomes -1).
    /// </summary>
    public void Query<T>(ref T _t, object _key) where T : ConfigDataBase, new()
    {
        T row = connection.Find<T>(_key);
        if (row != null)
        {
            _t = row;
        }
        else
        {
            _t.Reset();
        }
    }

    public T Find<T>(object _key) where T : new()
    {
        return connection.Find<T>(_key);
    }

    /// <summary>
    /// The largest primary key of T's table, or -1 when the table is empty.
    /// </summary>
    public int GetMaxKey<T>()
    {
        TableMapping map = connection.GetMapping<T>();
        return connection.ExecuteScalar<int>(StringUtil.StringBuild("select ifnull(max(\"", map.PK.Name, "\"), -1) from \"", map.TableName, "\""));
    }

    public int CreateTable<T>()
    {
        return connection.CreateTable<T>();
    }

    /// <summary>
    /// Writes _data: updates the row with key _key when there is one, inserts it otherwise.
    /// Returns the number of rows written.
    /// </summary>
    public int Save<T>(T _data, object _key) where T : new()
    {
        if (connection.Find<T>(_key) != null)
        {
            return connection.Update(_data);
        }
        return connection.Insert(_data);
    }

    public int Update(object _data)
    {
        return connection.Update(_data);
    }

    public int Delete(object _data)
    {
        return connection.Delete(_data);
    }

    public int Execute(string _cmdSql, params object[] _args)
    {
        return connection.Execute(_cmdSql, _args);
    }

    public void BeginTransaction()
    {
        connection.BeginTransaction();
    }

    public void Commit()
    {
        connection.Commit();
    }

    public int Vacuum()
    {
        return connection.Execute("VACUUM");
    }

    public void Close()
    {
        if (connection != null)
        {
            connection.Close();
            connection = null;
        }
    }
}
