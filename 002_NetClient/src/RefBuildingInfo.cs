/*
 * Describes a building's display and gameplay settings keyed by ID: prefab, per-axis view position
 * and rotation lists, bubble, icon and sound assets, max level, a hero attribute type and a
 * building attribute. OnGetValue maps the 26 columns 0–25 of one SQLite row onto the fields. It
 * turns 0/1 integers into bools, REAL into float, text into float lists through the base-class
 * String2FloatList, and text into enums by name. GetRefData serves lookups by ID and returns a
 * blank instance with an error log when the key is absent.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefBuildingInfo : CatConfigDataBase<RefBuildingInfo>, IDirectSQLiteData
{
	/// <summary>
	/// 建筑ID
	/// </summary>
	[PrimaryKey]
	public int ID;
	
	/// <summary>
	/// 名称
	/// </summary>
	public string Name;
	
	public string PrefabName;
	
	public bool IsOpen;
	
	public float EffectScale;
	
	/// <summary>
	/// 建筑界面的x坐标
	/// </summary>
	public List<float> ViewPosX;
	
	/// <summary>
	/// 建筑界面的y坐标
	/// </summary>
	public List<float> ViewPosY;
	
	/// <summary>
	/// 建筑界面的z坐标
	/// </summary>
	public List<float> ViewPosZ;
	
	/// <summary>
	/// 建筑界面的x旋转
	/// </summary>
	public List<float> ViewRotX;
	
	/// <summary>
	/// 建筑界面的y旋转
	/// </summary>
	public List<float> ViewRotY;
	
	/// <summary>
	/// 建筑界面的z旋转
	/// </summary>
	public List<float> ViewRotZ;
	
	/// <summary>
	/// 透明度淡入的速度
	/// </summary>
	public float NameBubbleAlphaFadeRate;
	
	/// <summary>
	/// 最大等级
	/// </summary>
	public int MaxLevel;
	
	public PrimaryAttrType HeroProperty;
	
	public string StationEarningsTip;
	
	public string SoundPath;
	
	/// <summary>
	/// 容量图标
	/// </summary>
	public string CapacityIcon;
	
	/// <summary>
	/// 图标显示
	/// </summary>
	public bool IconVisable;
	
	/// <summary>
	/// 驻扎
	/// </summary>
	public bool CanBeStationed;
	
	/// <summary>
	/// 生产气泡
	/// </summary>
	public string PreferredBubble;
	
	/// <summary>
	/// 灵活生产气泡
	/// </summary>
	public string FlexibleBubble;
	
	/// <summary>
	/// 生产气泡.特效
	/// </summary>
	public string PreferredBubbleEffect;
	
	/// <summary>
	/// 灵活生产气泡.特效
	/// </summary>
	public string FlexibleBubbleEffect;
	public BuildingAttrib BuildingAttrib;
	public string ProductSpeedIcon;
	public string E_Blast;
	
    public static RefBuildingInfo GetRefData(int id)
    {
        RefBuildingInfo refData = null;
        refData = CatConfigDataBase<RefBuildingInfo>.GetDataByKey(id);
		// On a missing key callers still get an object, but its lists and strings are null and its
		// enums hold their zero value, so code reading ViewPosX or Name must cope with null.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingInfo doesn't exist key : {0}", id));
            refData = new RefBuildingInfo();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        PrefabName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        // Only exactly 1 maps to true; 0, 2 or -1 in the column all read as false.
        IsOpen = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3)==1;
        EffectScale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 4);
        // String2FloatList receives each list by ref, so it can replace the list this instance
        // holds; columns 5–10 carry X, Y, Z position and then X, Y, Z rotation.
        String2FloatList(ref ViewPosX, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        String2FloatList(ref ViewPosY, SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
        String2FloatList(ref ViewPosZ, SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
        String2FloatList(ref ViewRotX, SQLite4Unity3d.SQLite3.ColumnString(stmt, 8));
        String2FloatList(ref ViewRotY, SQLite4Unity3d.SQLite3.ColumnString(stmt, 9));
        String2FloatList(ref ViewRotZ, SQLite4Unity3d.SQLite3.ColumnString(stmt, 10));
        NameBubbleAlphaFadeRate = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 11);
        MaxLevel = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 12);
        // Enum.Parse with ignoreCase true accepts the member name in any letter case; an empty or
        // unknown name throws, and the fields after it stay unset for this row.
        HeroProperty = (PrimaryAttrType)System.Enum.Parse(typeof(PrimaryAttrType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 13), true);
        StationEarningsTip = SQLite4Unity3d.SQLite3.ColumnString(stmt, 14);
        SoundPath = SQLite4Unity3d.SQLite3.ColumnString(stmt, 15);
        CapacityIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 16);
        IconVisable = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 17)==1;
        CanBeStationed = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 18)==1;
        PreferredBubble = SQLite4Unity3d.SQLite3.ColumnString(stmt, 19);
        FlexibleBubble = SQLite4Unity3d.SQLite3.ColumnString(stmt, 20);
        PreferredBubbleEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 21);
        FlexibleBubbleEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 22);
        // Column 23 must hold a BuildingAttrib member name, parsed the same case-insensitive way.
        BuildingAttrib = (BuildingAttrib)System.Enum.Parse(typeof(BuildingAttrib), SQLite4Unity3d.SQLite3.ColumnString(stmt, 23), true);
        ProductSpeedIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 24);
        // Column 25 is the last index read, so the row layout is 26 columns wide.
        E_Blast = SQLite4Unity3d.SQLite3.ColumnString(stmt, 25);
    }
}
