/*
 * Holds, per challengeID, the StoryActionType used for the story before and after a battle.
 * GetRefData returns a row or a logged blank fallback. OnGetValue reads the ID and parses the two
 * enum names from text columns.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefChallengeStoryMode : CatConfigDataBase<RefChallengeStoryMode>, IDirectSQLiteData
{
	[PrimaryKey]
	public int challengeID;
	
	/// <summary>
	/// 战斗前剧情所需数据的表现类型
	/// </summary>
	public StoryActionType beforeMode;
	
	/// <summary>
	/// 战斗后剧情所需数据的表现类型
	/// </summary>
	public StoryActionType afterMode;
	
    public static RefChallengeStoryMode GetRefData(int id)
    {
        RefChallengeStoryMode refData = null;
        refData = CatConfigDataBase<RefChallengeStoryMode>.GetDataByKey(id);
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefChallengeStoryMode doesn't exist key : {0}", id));
            // The fallback's beforeMode and afterMode hold the enum's zero value, not a value
            // chosen by the table.
            refData = new RefChallengeStoryMode();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        challengeID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        // Parsing ignores letter case; an empty or unknown name throws.
        beforeMode = (StoryActionType)System.Enum.Parse(typeof(StoryActionType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
        afterMode = (StoryActionType)System.Enum.Parse(typeof(StoryActionType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 2), true);
    }
}
