/*
 * Holds per-actor skill range scale factors and answers scale queries, falling back to 1 when no
 * row exists.
 */
using System;

[NeedToExportSqlite]
public class RefSkillRangeScale : CatConfigDataBase<RefSkillRangeScale> , IDirectSQLiteData
{
	[PrimaryKey]
    public int	Id;
	/// <summary>施放技能范围缩放比例</summary>
	public float 				scale;

    public RefSkillRangeScale()
    {
	}

	public static RefSkillRangeScale GetRefData (int _id)
	{
		RefSkillRangeScale refData = null;

		// Unlike the other tables, a miss here is not logged, and null is returned, which
		// TryGetScale relies on.
		refData = GetDataByKey(_id, false);

		if (refData == null)
		{
		}

		return refData;
	}

	public static bool TryGetScale(int actorId, int skillId, out float oscale)
	{
		bool ret = false;
		// Keeps the last two digits of skillId and prefixes actorId, so actor 35 with skill 1203
		// looks up key 3503. Without a row, oscale is 1.0 and the result is false.
		int uniqueSkillId = skillId % 100;
		skillId = actorId * 100 + uniqueSkillId;
		RefSkillRangeScale refdata = RefSkillRangeScale.GetRefData(skillId);
		if(refdata != null)
		{
			oscale = refdata.scale;
			ret = true;
		}
		else
		{
			oscale = 1.0f;
		}

		return ret;
	}

	public void OnGetValue(IntPtr stmt)
	{
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		scale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 1);
    }

}
