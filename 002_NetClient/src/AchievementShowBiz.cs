/*
 * Takes a snapshot of the quest model's waiting-to-show achievement ids at construction and hands
 * them out first-in first-out, one per call, returning 0 once empty; each id the caller has shown
 * is reported back through the model.
 */
using System.Collections.Generic;

public class AchievementShowBiz : CatBizBase  
{
	private QuestModel model;

	private List<int> newGetAchievementList;

    public AchievementShowBiz()
	{
		model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
		newGetAchievementList = new List<int>(model.GetWaitForShowAchievementList());
	}

	public int GetAchievementShowId()
	{
		int achievementId = 0;
		if (newGetAchievementList.Count > 0)
		{
			achievementId = newGetAchievementList[0];
			newGetAchievementList.RemoveAt(0);
		}
		return achievementId;
	}

	public void ProcessAchievementShowComplete(int _id)
	{
		model.AddShowedAchievementToServer(_id);
	}
}
