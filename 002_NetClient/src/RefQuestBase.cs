using System.Collections.Generic;

/// <summary>
/// 任务基础
/// The quest contents of each quest type, taken from the quest table in the order their
/// first quest comes (by id). Built once.
/// </summary>
public static class RefQuestBase
{
    static Dictionary<QuestType, List<QuestContent>> questContentDict;

    public static List<QuestContent> GetQuestContentList(QuestType _type)
    {
        if (questContentDict == null)
        {
            questContentDict = new Dictionary<QuestType, List<QuestContent>>();
            List<RefQuest> quests = new List<RefQuest>(RefQuest.GetAll());
            quests.Sort((a, b) => a.id.CompareTo(b.id));
            for (int i = 0; i < quests.Count; i++)
            {
                List<QuestContent> contents;
                if (!questContentDict.TryGetValue(quests[i].questType, out contents))
                {
                    contents = new List<QuestContent>();
                    questContentDict.Add(quests[i].questType, contents);
                }
                if (!contents.Contains(quests[i].questContent))
                {
                    contents.Add(quests[i].questContent);
                }
            }
        }

        List<QuestContent> result;
        if (!questContentDict.TryGetValue(_type, out result))
        {
            result = new List<QuestContent>();
            questContentDict.Add(_type, result);
        }
        return result;
    }
}
