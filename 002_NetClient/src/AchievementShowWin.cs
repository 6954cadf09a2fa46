/*
 * Shows queued achievement banners one at a time and closes itself once none are left. Update asks
 * AchievementShowBiz for the next id every three seconds, shows that quest's name with the Show
 * animation, and then reports the id as shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementShowWin : UIBaseWindow
{
    GameObject goAchievementShow;
    Animator achievementAnimator;
    Text txtDescription;
    int showId;
    AchievementShowBiz biz;

    private float showInterval = 3f;
    private float showTimer = 3f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goAchievementShow = transform.Find("Go_AchievementShow").gameObject;
        achievementAnimator = UGUITool.GetChildControl<Animator>(gameObject, "Go_AchievementShow");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_AchievementShow/Go_Achievement/Txt_Achievement");

        goAchievementShow.SetActive(false);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as AchievementShowBiz;
        // Setting the timer to showInterval makes the first id check happen on the very next
        // Update after each open, not three seconds later.
        showTimer = showInterval;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        // The banner is hidden on close so that a reopened window starts with nothing shown until
        // the next id is fetched.
        goAchievementShow.SetActive(false);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void Update()
    {
        base.Update();
        showTimer += Time.deltaTime;
        if (showTimer > showInterval)
        {
            showTimer = 0f;
            showId = biz.GetAchievementShowId();
            // An id of 0 means nothing is left to show, so the window closes. Otherwise the id is
            // reported complete as soon as its animation starts, not when the animation ends.
            if (showId == 0)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            }
            else
            {
                ShowAchievement(showId);
                biz.ProcessAchievementShowComplete(showId);
            }
        }
    }

    void ShowAchievement(int _id)
    {
        txtDescription.text = RefQuest.GetQuestName(_id);
        goAchievementShow.SetActive(true);
        achievementAnimator.Play("Show");
    }
}
