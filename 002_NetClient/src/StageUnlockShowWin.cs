/*
 * A window that plays an unlock banner and then closes itself. For the Dungeon type it shows the
 * newest chapter at the current challenge difficulty; any other type shows the localized showTips
 * text with an empty description. After the Open animation ends, the optional callback gets the
 * chapter id, then the window closes itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageUnlockShowWin : UIBaseWindow {


    private Text descriptionName;
    private Text titleName;

    private Animator ani;
    private System.Action<int> aniEndEvent;

    /// <summary>
    /// Set only on the Dungeon path, so other types pass the last stored value to the callback, 0
    /// on a fresh window.
    /// </summary>
    private int chapterId;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        descriptionName = UGUITool.GetChildControl<Text>(gameObject, "Go_StageUnlockShow/Txt_Chapter");
        titleName = UGUITool.GetChildControl<Text>(gameObject, "Go_StageUnlockShow/Go_Name/Txt_Name");
        ani = GetComponent<Animator>();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Clearing the callback here means a window closed before its animation ends will not call
        // it later.
        aniEndEvent = null;
    }
    public void SetAnimatorTypeAndPlay(WorldBuildType type,string showTips, System.Action<int> _event = null)
    {
        if (type == WorldBuildType.Dungeon)
        {
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            RefChapter refChapter = RefChapter.GetRefData(chapterModel.GetNewChapterId(Singleton<DungeonMgr>.Instance.ChallengeDifficulty));
            chapterId = refChapter.ChapterId;
            descriptionName.text = GameMessage.GetLang("ShowChapter", refChapter.ChapterId);
            titleName.text = GameMessage.GetLang(refChapter.Name);
        }
        else
        {
            descriptionName.text = string.Empty;
            titleName.text = GameMessage.GetLang(showTips);
        }

        aniEndEvent = _event;
        StartCoroutine(PlayAction());
    }
    IEnumerator PlayAction()
    {
        ani.Play("Open");
        // Waits one frame so the animator has switched to Open before its state length is read;
        // reading it at once could return the previous state.
        yield return null;
        float curTime = ani.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(curTime);
        //开场动画播放完，再播放下一个动画
        CatDebugger.Log("StageUnlockShowWin" + chapterId);
        if (aniEndEvent != null) {
            CatDebugger.Log("aniEndEvent" + chapterId);
            aniEndEvent(chapterId);
        }
        Singleton<UIWindowController>.Instance.CloseWindow("StageUnlockShowWin");
    }
}
