/*
 * Plays a multi-scene story cutscene as a chain of animation steps, where each step's completion
 * arrives as a StorySecondActionEvent message and the handler starts the next step. The order runs
 * black curtain, then each text line of the current scene, then clouds closing, then either clouds
 * opening into the next scene followed by a dialog box and its lines, or a final
 * open-without-background step that ends the story. Progress lives in the shared biz object as
 * bgIndex, sceneIndex and storyIndex, so each handler reads and advances those indices. The
 * message subscription and first animation start in AddSubscribe and are removed in OnPreClose,
 * while Skip and Escape jump straight to the ending.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 剧情面板。
/// </summary>
public class StorySecondModeWin : UIBaseWindow,IEscapeClickHandler
{
    private PlayStorySecondMode playStorySecondMode;
    private PlayStoryFont playStoryFont;
    private StorySecondModeBiz biz;

    private Action<StoryActionEvent> mActionEvent;

    private Button btnSkip;
    /// <summary>
    /// Raises the init GU event.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        var play = transform.Find("Go_CutScenes").gameObject;
        playStorySecondMode = play.GetComponent<PlayStorySecondMode>();

        var font = transform.Find("Go_CutScenes/Txt_Content").gameObject;
        playStoryFont = font.GetComponent<PlayStoryFont>();

        btnSkip = UGUITool.GetChildControl<Button>(gameObject, "Go_CutScenes/Btn_Skip");
    }

    /// <summary>
    /// Raises the pre open event.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz must be assigned here, before the message registration and first animation below
        // read it.
        biz = windowBiz as StorySecondModeBiz;

        WinMsg.RegisterMsg(WinMsgType.StorySecondActionEvent, OnStorySecondActionEvent);

        // bgIndex is advanced after use but capped at the last entry, so later scenes reuse the
        // final background; with two backgrounds this plays [0], sets bgIndex to 1, and
        // CloudsOpenEnd keeps it at 1.
        playStorySecondMode.PlayBlackCurtain(biz.bgList[biz.bgIndex]);
        if (biz.bgIndex < biz.bgList.Count - 1)
        {
            biz.bgIndex++;
        }
    }

    /// <summary>
    /// Raises the after open event.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnSkip.onClick.AddListener(OnBtnSkipClick);
    }

    /// <summary>
    /// Raises the pre close event.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnSkip.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.StorySecondActionEvent, OnStorySecondActionEvent);
    }

    /// <summary>
    /// Raises the after close event.
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void OnStorySecondActionEvent(params object[] objs)
    {
        // The first payload element is the event boxed as an int and is cast through int to the
        // enum; values not listed below do nothing.
        var evt = (StoryActionEvent)(int)objs[0];
        switch (evt)
        {
            case StoryActionEvent.None:
                break;
            case StoryActionEvent.BlackCurtainEnd:
                BlackCurtainEnd();
                break;
            case StoryActionEvent.FontEnd:
                FontEnd();
                break;
            case StoryActionEvent.CloudsCloseEnd:
                CloudsCloseEnd();
                break;
            case StoryActionEvent.CloudsOpenEnd:
                CloudsOpenEnd();
                break;
            case StoryActionEvent.DialogShowEnd:
                DialogShowEnd();
                break;
            case StoryActionEvent.OpenWithoutBgEnd:
                OpenWithoutBgEnd();
                break;
        }
    }

    //开头黑幕效果
    private void BlackCurtainEnd()
    {
        // Plays the first line of the current scene, and storyIndex then points at the next
        // unplayed line.
        playStoryFont.PlayFont(biz.storyIDList[biz.sceneIndex][biz.storyIndex]);
        biz.storyIndex++;
    }

    //播放一次文字效果结束
    private void FontEnd()
    {
        //当前场景故事没有播完
        if (biz.storyIndex < biz.storyIDList[biz.sceneIndex].Count)
        {
            // Plays the remaining lines one per FontEnd; with 3 lines the curtain plays 0, FontEnd
            // plays 1 and 2, and the next FontEnd sees storyIndex 3 equal to Count and closes the
            // clouds.
            playStoryFont.PlayFont(biz.storyIDList[biz.sceneIndex][biz.storyIndex]);
            biz.storyIndex++;
        }
        else
        {
            playStorySecondMode.PlayCloudsClose();
        }
    }

    //云朵合拢效果结束
    private void CloudsCloseEnd()
    {
        //下场景数据不存在，结束整个剧情动画
        if (biz.sceneIndex >= biz.sceneList.Count - 1)
        {
            playStorySecondMode.PlayOpenWithoutBg();
        }
        //下场景数据存在，播放过场动画
        else
        {
            // bgIndex was already advanced, so this opens onto the next scene's background.
            playStorySecondMode.PlayCloudsOpen(biz.bgList[biz.bgIndex]);
        }
    }

    //开头云朵效果结束
    private void CloudsOpenEnd()
    {
        if (biz.bgIndex < biz.bgList.Count - 1)
        {
            biz.bgIndex++;
        }
        // The scene and line indices move only once the clouds have opened, so DialogShowEnd reads
        // the first line of the new scene.
        biz.sceneIndex++;
        biz.storyIndex = 0;

        playStorySecondMode.PlayDialogShow();
    }

    //对话框出现结束
    private void DialogShowEnd()
    {
        playStoryFont.PlayFont(biz.storyIDList[biz.sceneIndex][biz.storyIndex]);
        biz.storyIndex++;
    }

    //剧情整体效果结束
    private void OpenWithoutBgEnd()
    {
        // The callback runs before the close request.
        OnStoryEndCallBack();
        Singleton<UIWindowController>.Instance.CloseWindow("StorySecondModeWin", true);
    }

    //剧情播放结束回调（如果有）
    private void OnStoryEndCallBack()
    {
        if (biz.StoryEndCallBack != null)
        {
            biz.StoryEndCallBack();
            // The callback is cleared after it runs so it fires at most once per biz, even if skip
            // and the natural ending both reach here.
            biz.StoryEndCallBack = null;
        }
    }

    #region OnClick
    private void OnBtnSkipClick()
    {
        OpenWithoutBgEnd();
    }
    #endregion

    /// <summary>
    /// Returns true, meaning the escape was consumed, only when the window is fully opened.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            OpenWithoutBgEnd();
            return true;
        }
        return false;
    }
}
