/*
 * Holds one chapter row of configuration read from SQLite, with lookup by id and a cached list of
 * all chapters. OnGetValue fills the fields from a statement's columns in a fixed order, and list
 * and vector columns go through the base class's string parsers. GetRefData never returns null: a
 * missing id yields an empty instance and a logged warning. GetAllChapter builds its list from
 * GetAll on the first call and returns that same list on every later call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefChapter : CatConfigDataBase<RefChapter> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int ChapterId;	//章节ID
	public string Name;	//章节名称
	public List<int> ChallengeIds;	//挑战关卡列表（主线挑战区第一关;经验挑战;货币挑战）
	public int ReqChapterId;	//前置章节
	public int PostChapterId;//后续章节
	public List<int> EliteID;	//精英挑战关
	public WorldBuildType ChapterType;
	public string ChapterTitleBG;
	public string IslandResourceName;
	public string PrefabName;
	public string LineName;
	public Vector3 AnchorPos;
	public Vector3 CenterPoint;
	public Vector3 CameraPos;
	public float CameraZoom;
	public float CameraMinZoom;
	public float CameraMaxZoom;
	public float CameraMaxDragDist;
	public float CameraZoomInRotX;
	public float CameraZoomOutRotX;
	public float AreaMapMinInnerDist;
	public float AreaMapMaxInnerDist;

	public static RefChapter GetRefData(int id)
	{
		RefChapter refData = null;
		// A missing key is replaced below by a default-constructed row, so callers can read fields
		// without a null check; its ints are 0, its vectors are zero and its strings and lists are
		// null.
		refData = GetDataByKey(id, true);

		if(refData == null)
		{
			refData = new RefChapter();
			CatDebugger.LogWarning(string.Format("RefChapter doesn't exist key : {0}", id));
		}

		return refData;
	}
	/// <summary>
	/// Built on the first GetAllChapter call and never rebuilt or cleared here, so every caller
	/// shares and can modify this one list.
	/// </summary>
	static List<RefChapter> mRefChapterList;
	public static List<RefChapter> GetAllChapter()
	{
		if (mRefChapterList != null)
		{
			return mRefChapterList;
		}
		mRefChapterList = new List<RefChapter>();
		RefChapter[] ResAry = GetAll();
		for (int i = 0; i < ResAry.Length; ++i)
		{
			mRefChapterList.Add( ResAry[i]);
		}
		return mRefChapterList;
	}
	/// <summary>
	/// Field assignment follows the table's column order, with index 0 as the key; a schema change
	/// that shifts columns would put every later value into the wrong field.
	/// </summary>
	public void OnGetValue(IntPtr stmt)
	{
		ChapterId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		Name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		String2IntList(ref ChallengeIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		ReqChapterId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
		PostChapterId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
		String2IntList(ref EliteID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
		// Enum.Parse ignores case and throws if the text names no WorldBuildType member.
		ChapterType = (WorldBuildType)Enum.Parse(typeof(WorldBuildType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 6), true);
		ChapterTitleBG = SQLite4Unity3d.SQLite3.ColumnString(stmt, 7);
		IslandResourceName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 8);
		PrefabName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 9);
		LineName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 10);
		AnchorPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 11));
		CenterPoint = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 12));
		CameraPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 13));
		CameraZoom = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 14);
		CameraMinZoom = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 15);
		CameraMaxZoom = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 16);
		CameraMaxDragDist = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 17);
		CameraZoomInRotX = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 18);
		CameraZoomOutRotX = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 19);
		AreaMapMinInnerDist = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 20);
		AreaMapMaxInnerDist = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 21);
	}
}
