using System;
using System.Collections.Generic;

/// <summary>
/// 任务数据接口
/// </summary>
public interface IQuest
{
    /// <summary> 获取任务列表 </summary>
    /// <returns></returns>
    List<Int32> GetQuestList(QuestType _type);

    /// <summary> 获取已完成的任务 </summary>
    /// <returns></returns>
    List<Int32> GetCompletedList(QuestType _type);

    /// <summary> 获取任务进度 </summary>
    /// <returns></returns>
    QuestProgress GetQuestProgress(int _id);

    /// <summary> 获取任务成就点 </summary>
    /// <returns></returns>
    int GetAchievementPoint(QuestCategory _category);
}
