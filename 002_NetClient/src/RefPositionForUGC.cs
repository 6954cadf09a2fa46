/*
 * Holds one placement slot for the UGC editor: its side, building type, button, icon and scale,
 * position and rotation as text, and two trap id lists. Three static id lists split the slots by
 * side. A single build fills all three at once, and each getter triggers that build when its own
 * list is still null. After that the same list instances are returned on every call.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPositionForUGC :
    CatConfigDataBase<RefPositionForUGC>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  职位ID
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int id;
	/// <summary>
	///  进攻放/防守方
	/// </summary>
	public CampType campType;
	/// <summary>
	///  建筑类型
	/// </summary>
	public BuildType buildType;
	/// <summary>
	///  关联按钮
	/// </summary>
	public string relationButton;
	/// <summary>
	///  选择图标
	/// </summary>
	public string emptyIcon;
	/// <summary>
	///  图标放大倍数
	/// </summary>
	public float iconScale;
	/// <summary>
	///  位置坐标
	/// </summary>
	public string position;
	/// <summary>
	///  旋转坐标
	/// </summary>
	public string rotation;
	/// <summary>
	///  关联陷阱
	/// </summary>
	public List<int> relationTrap;
	/// <summary>
	///  额外能放置的类型
	/// </summary>
	public List<int> UseableTrapType;
	/// <summary>
	/// Ids of slots whose campType is defSide, in descending order once built.
	/// </summary>
	private static List<int> mDefPositionIds;
	/// <summary>
	/// Ids of slots whose campType is atkSide, in descending order once built.
	/// </summary>
	private static List<int> mAtkPositionIds;
	/// <summary>
	/// Defence and attack ids merged into one descending list; slots of any other camp value are
	/// left out.
	/// </summary>
	private static List<int> mAllPositionIds;
	
	public static RefPositionForUGC GetRefData ( int _id )
	{
        RefPositionForUGC _data = null;
        _data = CatConfigDataBase<RefPositionForUGC>.GetDataByKey( _id, true);
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefPositionForUGC doesn't exist key : {0}", _id));
            _data = new RefPositionForUGC();
        }
        return _data;

	}
	/// <summary>
	/// Whichever of the three getters runs first also fills the other two lists, since the build
	/// sets all three.
	/// </summary>
	public static List<int> GetDefPositionIds ( )
	{
        if (mDefPositionIds == null)
        {
            BuildAllPositionId();
        }
        return mDefPositionIds;

	}
	public static List<int> GetAtkPositionIds ( )
	{
        if (mAtkPositionIds == null)
        {
            BuildAllPositionId();
        }
        return mAtkPositionIds;

	}
	public static List<int> GetAllPositionIds ( )
	{
        if (mAllPositionIds == null)
        {
            BuildAllPositionId();
        }
        return mAllPositionIds;

	}
	
	
	/// <summary>
	/// Builds all three lists anew from the enumerator. Rows whose campType is neither defSide nor
	/// atkSide land in none of them.
	/// </summary>
	private static void BuildAllPositionId ( )
	{
        mDefPositionIds = new List<int>();
        mAtkPositionIds = new List<int>();
        mAllPositionIds = new List<int>();
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            RefPositionForUGC data = enumerator.Current as RefPositionForUGC;

            if (data.campType == CampType.defSide)
            {
                mDefPositionIds.Add(data.id);
            }
            else if (data.campType == CampType.atkSide)
            {
                mAtkPositionIds.Add(data.id);
            }
        }

        // The comparer returns 1 whenever data1 <= data2, which sorts in descending order, e.g.
        // [3, 10, 7] becomes [10, 7, 3].
        mDefPositionIds.Sort((int data1, int data2) =>
            {
                return (data1 <= data2) ? 1 : -1;

            }
        );

        mAtkPositionIds.Sort((int data1, int data2) =>
            {
                return (data1 <= data2) ? 1 : -1;

            }
        );

        //all
        mAllPositionIds.AddRange(mDefPositionIds);
        // Defence ids go in first, then attack ids. The sort below merges them into one descending
        // order, e.g. defence [10, 3] and attack [7] give [10, 7, 3].
        mAllPositionIds.AddRange(mAtkPositionIds);

        mAllPositionIds.Sort((int data1, int data2) =>
            {
                return (data1 <= data2) ? 1 : -1;

            }
        );

		
	}
	
	public static IEnumerator< RefPositionForUGC> GetEnumerator ()
	{
		    
            return CatConfigDataBase<RefPositionForUGC>.GetEnumeratorT() ;
	}

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt( stmt, 0);
        // Camp and building type columns hold member names parsed ignoring case; an unknown name
        // throws out of OnGetValue.
        campType = (CampType)Enum.Parse(typeof(CampType), SQLite3.ColumnString(stmt, 1), true);
        buildType = (BuildType)Enum.Parse(typeof(BuildType), SQLite3.ColumnString(stmt, 2), true);
        relationButton = SQLite3.ColumnString( stmt, 3);
        emptyIcon = SQLite3.ColumnString( stmt, 4);
        iconScale = (float) SQLite3.ColumnDouble( stmt, 5);
        // Position and rotation are kept as raw text; nothing in this class turns them into
        // vectors.
        position = SQLite3.ColumnString( stmt, 6);
        rotation = SQLite3.ColumnString( stmt, 7);
        // Columns 8 and 9 hold the trap id lists as text, which String2IntList writes into
        // relationTrap and UseableTrapType.
        String2IntList(ref relationTrap, SQLite3.ColumnString(stmt, 8));
        String2IntList(ref UseableTrapType, SQLite3.ColumnString(stmt, 9));
    }

	// - gen data end -
}
//> sqlite_data
