using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 任务表
/// Main line, daily, branch and achievement quests. Quests of one content form a chain in
/// id order; the requirement ids and the reward lists are ';' lists.
/// </summary>
[NeedToExportSqlite]
public class RefQuest : CatConfigDataBase<RefQuest>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public QuestType questType;
    public QuestContent questContent;
    public QuestCategory category;
    public string questName;            //名称 (语言表键)
    public string questDescription;     //描述 (语言表键)
    public string questIcon;
    public int unlockLevel;             //战队等级要求
    public List<int> requireId1 = new List<int>();
    public List<int> requireId2 = new List<int>();
    public int requireNum;
    public List<int> rewardId = new List<int>();
    public List<int> rewardNum = new List<int>();
    public int vitality;                //活跃度
    public int achievementPoint;        //成就点
    public int achievementPriority;
    public bool goBtnHide;

    static Dictionary<QuestContent, List<int>> questListByContent;
    static Dictionary<QuestCategory, int> achievementPointByCategory;

    public RefQuest()
    {
    }

    /// <summary>
    /// Never returns null: a missing id is logged and gives a blank quest.
    /// </summary>
    public static RefQuest GetRefData(int _id)
    {
        RefQuest data = CatConfigDataBase<RefQuest>.GetDataByKey(_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefQuest doesn't exist key : {0}", _id));
            data = new RefQuest();
        }
        return data;
    }

    public static string GetQuestName(int _id)
    {
        return GameMessage.GetLang(GetRefData(_id).questName);
    }

    public static string GetQuestDescription(int _id)
    {
        return GameMessage.GetLang(GetRefData(_id).questDescription);
    }

    /// <summary>
    /// The ids of the quests of one content in rising id order (the chain of that content); an
    /// empty list for a content no quest has. Built once from the whole table.
    /// </summary>
    public static List<int> GetQuestListByContent(QuestContent _content)
    {
        if (questListByContent == null)
        {
            questListByContent = new Dictionary<QuestContent, List<int>>();
            RefQuest[] all = GetAll();
            for (int i = 0; i < all.Length; i++)
            {
                List<int> list;
                if (!questListByContent.TryGetValue(all[i].questContent, out list))
                {
                    list = new List<int>();
                    questListByContent.Add(all[i].questContent, list);
                }
                list.Add(all[i].id);
            }
            foreach (List<int> list in questListByContent.Values)
            {
                list.Sort();
            }
        }

        List<int> result;
        if (!questListByContent.TryGetValue(_content, out result))
        {
            result = new List<int>();
            questListByContent.Add(_content, result);
        }
        return result;
    }

    /// <summary>
    /// The achievement points all achievement quests of a category give together; QuestCategory.all
    /// sums every category.
    /// </summary>
    public static int GetAchievementPointByCategory(QuestCategory _category)
    {
        if (achievementPointByCategory == null)
        {
            achievementPointByCategory = new Dictionary<QuestCategory, int>();
            achievementPointByCategory[QuestCategory.all] = 0;
            RefQuest[] all = GetAll();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].questType != QuestType.achievement)
                {
                    continue;
                }
                int point;
                achievementPointByCategory.TryGetValue(all[i].category, out point);
                achievementPointByCategory[all[i].category] = point + all[i].achievementPoint;
                if (all[i].category != QuestCategory.all)
                {
                    achievementPointByCategory[QuestCategory.all] += all[i].achievementPoint;
                }
            }
        }

        int result;
        achievementPointByCategory.TryGetValue(_category, out result);
        return result;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // Enum columns hold the member's name, case ignored.
        questType = (QuestType)Enum.Parse(typeof(QuestType), SQLite3.ColumnString(stmt, 1), true);
        questContent = (QuestContent)Enum.Parse(typeof(QuestContent), SQLite3.ColumnString(stmt, 2), true);
        category = (QuestCategory)Enum.Parse(typeof(QuestCategory), SQLite3.ColumnString(stmt, 3), true);
        questName = SQLite3.ColumnString(stmt, 4);
        questDescription = SQLite3.ColumnString(stmt, 5);
        questIcon = SQLite3.ColumnString(stmt, 6);
        unlockLevel = SQLite3.ColumnInt(stmt, 7);
        String2IntList(ref requireId1, SQLite3.ColumnString(stmt, 8));
        String2IntList(ref requireId2, SQLite3.ColumnString(stmt, 9));
        requireNum = SQLite3.ColumnInt(stmt, 10);
        String2IntList(ref rewardId, SQLite3.ColumnString(stmt, 11));
        String2IntList(ref rewardNum, SQLite3.ColumnString(stmt, 12));
        vitality = SQLite3.ColumnInt(stmt, 13);
        achievementPoint = SQLite3.ColumnInt(stmt, 14);
        achievementPriority = SQLite3.ColumnInt(stmt, 15);
        goBtnHide = SQLite3.ColumnInt(stmt, 16) == 1;
    }
}
