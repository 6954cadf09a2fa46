/*
 * Turns one row of the glyph table into a RefGlyphs object and finds loaded rows by id. OnGetValue
 * copies columns into fields by position, and GetRefData asks the base class for the row with that
 * key.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGlyphs : CatConfigDataBase<RefGlyphs>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string icon;
	public int quality;
	public ActorPropertyType attr;
	public int type;
	public float value;
	public string GlyphsNameKey;
	public string name;
	public int ifPer;
	
		
	/// <summary>
	/// On a miss it logs the key and returns a blank RefGlyphs, so callers see id 0 and null
	/// strings rather than null.
	/// </summary>
	public static RefGlyphs GetRefData(int _id)
	{
		RefGlyphs refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGlyphs doesn't exist key : {0}",_id));
			refData = new RefGlyphs();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		quality = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		// Text in column 3 is parsed as an ActorPropertyType name, ignoring case; an unknown name
		// makes Enum.Parse throw.
		attr= (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType),Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3)),true);
		type = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4));
		value = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 5));
		GlyphsNameKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
		name = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
		ifPer = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8));
	}
		
}
