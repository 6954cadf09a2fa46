/*
 * Shows a speech bubble above a followed actor, either localized text with a background or a face
 * sprite, and keeps the dungeon's PlayBubbleMgr.CurBubbleNum in step with how many bubbles are
 * visible. Init sets the follow target; Show resolves child controls on its first call, resets the
 * bubble, then displays it at once, after a delay, or with no auto-hide timer, depending on the
 * bubble type. CO_WaitForHide counts down PlayBubbleMgr.Duration and calls Hide, which decrements
 * the count only when the element for the current kind is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ScenePlayBubble : FollowGameObject
{

    private Animator Anim;
    private Text txtContent;
    private Image imgBG;
    private Image Img_Icon;
    private bool isFace;
    private DungeonStage stage;



    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void Show(string _content, PlayBubbleType _bubbleType)
    {
        // A key that resolves to a missing or empty entry leaves the bubble untouched and only
        // logs the key.
        if (string.IsNullOrEmpty(GameMessage.GetLang(_content)))
        {
            CatDebugger.Log("语言表找不到该KEY或者该KEY内容为空字段" + _content);
            return;
        }
        if (null == txtContent)
        {
            // Children and stage are fetched once; the stage is cast with as, so outside a
            // DungeonStage it is null.
            stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            Anim = gameObject.GetComponent<Animator>();
            txtContent = UGUITool.GetChildControl<Text>(gameObject, "Txt_Content");
            imgBG = UGUITool.GetChildControl<Image>(gameObject, "Img_BG");
            Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        }
        // Any key containing "Face" is treated as a sprite name for RefIcon rather than as a text
        // key.
        isFace = _content.Contains("Face");
        if (isFace)
        {
            RefIcon.SetSprite(Img_Icon, _content);//设置表情
        }
        else
        {
            txtContent.text = GameMessage.GetLang(_content);
        }
        // A bubble still on screen from an earlier Show is uncounted here because ContentShow
        // counts it again, keeping one visible bubble at one count.
        if (txtContent.IsActive() || Img_Icon.IsActive())
        {
            stage.PlayBubbleMgr.CurBubbleNum -= 1;
        }
        txtContent.gameObject.SetActive(false);
        imgBG.gameObject.SetActive(false);
        Img_Icon.gameObject.SetActive(false);

        //写出播放对白的方式
        switch (_bubbleType)
        {
            case PlayBubbleType.BattleStart:
                //进入战斗第一句话会延迟显示
                StartCoroutine("DelayShow");
                break;
            case PlayBubbleType.None:
                ContentShow(isFace);
                // The hide timer is started and stopped by name, which Unity needs for
                // StopCoroutine(string) to stop it; restarting gives the new content the full
                // duration.
                StopCoroutine("CO_WaitForHide");
                StartCoroutine("CO_WaitForHide");
                break;
            case PlayBubbleType.ActorDead:
                //主角死亡会定在该句话直到整个过场播放完毕
                ContentShow(isFace);
                break;
            case PlayBubbleType.EnemyCome:
                ContentShow(isFace);
                StopCoroutine("CO_WaitForHide");
                StartCoroutine("CO_WaitForHide");
                break;
        }
    }

    void ContentShow(bool _isFace)
    {
        // Counted when the bubble becomes visible; Hide decrements only while the matching element
        // is visible, so repeated Hide calls do not count twice.
        if (!txtContent.IsActive() && !Img_Icon.IsActive())
        {
            stage.PlayBubbleMgr.CurBubbleNum += 1;
        }
        if (!_isFace)
        {
            txtContent.gameObject.SetActive(true);
            imgBG.gameObject.SetActive(true);
        }
        else
        {
            Img_Icon.gameObject.SetActive(true);
        }
        // Restarts the Open animation from time zero on layer 0 even if it was already playing.
        Anim.Play("Open", 0, 0f);
    }
    IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(stage.PlayBubbleMgr.BubbleBattleStartTime);
        ContentShow(isFace);
        StopCoroutine("CO_WaitForHide");
        StartCoroutine("CO_WaitForHide");
    }

    public void Init(Actor _actor, Vector3 _offSet)
    {
        followObj = _actor.MountPoint;
        offset = _offSet;

        this.gameObject.name = StringUtil.StringBuild("Bubble_", _actor.name);
    }

    IEnumerator CO_WaitForHide()
    {
        float _duraion = stage.PlayBubbleMgr.Duration;
        // Counts down with Time.deltaTime, so the wait follows scaled time and stops advancing
        // while timeScale is zero.
        while (_duraion > 0f)
        {
            _duraion -= Time.deltaTime;
            yield return null;
        }
        Hide();
    }

    public void Hide()
    {
        if ((txtContent.IsActive() && !isFace) || (Img_Icon.IsActive() && isFace))
        {
            stage.PlayBubbleMgr.CurBubbleNum -= 1;
        }
        Anim.Play("Close", 0, 0f);
        txtContent.gameObject.SetActive(false);
        imgBG.gameObject.SetActive(false);
        Img_Icon.gameObject.SetActive(false);
    }

}
