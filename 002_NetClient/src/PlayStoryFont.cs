/*
 * Plays a localized text line with the FontAnim clip on this object's Text and Animator, and can
 * report the end of the animation as a FontEnd story action event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayStoryFont : MonoBehaviour
{
    //Text UI
    Text textConent;
    Animator textAni;

    // Use this for initialization
    void Awake()
    {
        textConent = this.gameObject.GetComponent<Text>();
        textAni = this.gameObject.GetComponent<Animator>();

    }

    //播放文字动画
    public void PlayFont(string fontString)
    {
        textConent.text = GameMessage.GetLang(fontString);
        // Passing layer 0 and normalized time 0 restarts the clip from its beginning even if it is
        // already playing.
        textAni.Play("FontAnim", 0, 0);
    }

    void PlayFontEnd()
    {
        WinMsg.SendMsg(WinMsgType.StorySecondActionEvent, new object[] { StoryActionEvent.FontEnd });
    }


}
