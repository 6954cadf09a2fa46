/*
 * Defines the Emotion values and a table that describes one line of story dialogue per DialogueID:
 * the speaking actor, side, facial emotion, animation, delay, loop flag and text key.
 */
using System;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

/// <summary>
/// Face columns are matched to these names case-insensitively, so renaming a member breaks rows
/// that use the old name.
/// </summary>
public enum Emotion
{
    Normal,//Normal
    Right,//开心
    Anger,//愤怒
    Sadness,//悲伤
    Surprise,//疑惑
    Doze,//打瞌睡
    Disdain//不屑
}
[NeedToExportSqlite]
public class RefStoryMode :  CatConfigDataBase<RefStoryMode>, IDirectSQLiteData
{
    [PrimaryKey]
    public int DialogueID;

    public int ActorID;

    public int PosLeftorRight;

    public Emotion Face;

    public string AnimationClipName;

    public int DelayTime;

    public bool IsLoop;

    public int Valuables;
    public string LanguageKeys;

    public static RefStoryMode GetRefData(int _id)
    {
        RefStoryMode mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefStoryMode doesn't exist key : {0}", _id));
            mRefData = new RefStoryMode();
        }

        return mRefData;

    }

    public void OnGetValue(IntPtr stmt)
    {
        DialogueID = SQLite3.ColumnInt(stmt, 0);
        ActorID = SQLite3.ColumnInt(stmt, 1);
        PosLeftorRight = SQLite3.ColumnInt(stmt, 2);
        // A Face string matching no Emotion member makes Enum.Parse throw.
        Face = (Emotion)Enum.Parse(typeof(Emotion), SQLite3.ColumnString(stmt, 3), true);
        AnimationClipName = SQLite3.ColumnString(stmt, 4);
        DelayTime = SQLite3.ColumnInt(stmt, 5);
        // Only a stored 1 sets IsLoop; 0, 2 or any other value reads as false.
        IsLoop = SQLite3.ColumnInt(stmt, 6) == 1;
        Valuables = SQLite3.ColumnInt(stmt, 7);
        LanguageKeys = SQLite3.ColumnString(stmt,8);
    }
}
