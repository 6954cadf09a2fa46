/*
 * Plays story transition animations on one Animator: the black curtain, clouds closing, clouds
 * opening, the dialog show and the open without a background. The black curtain and clouds-open
 * calls set the main background sprite by name first. Each matching End method sends its own
 * StoryActionEvent through the StorySecondActionEvent message, so listeners can tell which
 * animation finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayStorySecondMode : MonoBehaviour 
{
    Image bg;
    Image bg2;
    Animator ani;

    void Awake()
    {
        bg = gameObject.GetChildControl<Image>("Img_BG");
        bg2 = gameObject.GetChildControl<Image>("Img_BgChange");
        ani = this.gameObject.GetComponent<Animator>();
    }

    public void PlayBlackCurtain(string name)
    {
        SetStoryBg(name);

        ani.Play("BlackCurtain");
    }

    void PlayBlackCurtainEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.BlackCurtainEnd });
    }

    public void PlayCloudsClose()
    {
        ani.Play("CloudsClose");
    }

    void PlayCloudsCloseEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.CloudsCloseEnd });
    }

    public void PlayCloudsOpen(string name)
    {
        // The sprite is set before the clip starts, so the new background is already in place
        // while the clouds open.
        SetStoryBg(name);
        ani.Play("CloudsOpen");
    }

    //设置剧情背景
    void SetStoryBg(string name)
    {
        RefIcon.SetSprite(bg, name);
    }

    //设置剧情背景
    void SetStoryBg2(string name)
    {
        // Works like SetStoryBg but sets the Img_BgChange image.
        RefIcon.SetSprite(bg2, name);
    }

    void PlayCloudsOpenEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.CloudsOpenEnd });
    }

    public void PlayDialogShow()
    {
        //播放白色背景渐变为透明
        ani.Play("DialogShow");
    }

    void PlayDialogShowEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.DialogShowEnd });
    }

    public void PlayOpenWithoutBg()
    {
        //无背景
        ani.Play("OpenWithoutBG");
    }

    void PlayOpenWithoutBgEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.OpenWithoutBgEnd });
    }
}
