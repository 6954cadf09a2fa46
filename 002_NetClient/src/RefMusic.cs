/*
 * Maps a key to a music resource string read from two text columns; lookups go through the music
 * dictionary on RefDataMgr rather than the base class key lookup.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
public class RefMusic :
    CatConfigDataBase<RefMusic>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  键值
	/// </summary>
	[PrimaryKey]
	public string Key;
	/// <summary>
	///  资源
	/// </summary>
	public string Value;
	
	public static string GetStringValue ( string key, string defaultValue = "")
	{
        // An unknown key is logged as an error and answered with defaultValue instead of throwing;
        // the dictionary is searched twice, once to test and once to read.
        if (RefDataMgr.Instance.music.ContainsKey(key)) {
            return RefDataMgr.Instance.music[key].Value;
        } else {
            CatDebugger.LogError("RefMusic.GetStringValue: not find key = " + key);
            return defaultValue;
        }
	}

    public void OnGetValue(IntPtr stmt)
    {
        Key = SQLite3.ColumnString( stmt, 0);
        Value = SQLite3.ColumnString( stmt, 1);
    }

	// - gen data end -
}
//> sqlite_data
