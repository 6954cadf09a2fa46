/*
 * Shows the quest-guide banner in one of four modes and sends a click to the matching quest
 * screen. BindController must run first: it finds the child Text objects and reads the level range
 * and idle time for a hint effect. SetGuideContent writes localized text and colours and, for a
 * completed accurate quest, plays two effects behind the text. OnPointerClick uses the stored mode
 * and isCompleted to go to a quest, open the quest window or claim a reward. LateUpdate plays a
 * hint effect when the team level is in range and no key or button has been held for hintCoolDown
 * seconds.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class QuestGuidePanel : MonoBehaviour, IPointerClickHandler
{
    public enum GuildMode
    {
        Accurate = 0,
        Daily = 1,
        MainLine = 2,
        Achievement = 3,
    }

    /// <summary>
    /// Set by SetGuideContent and read by OnPointerClick; until the first SetGuideContent it holds
    /// Accurate (0).
    /// </summary>
    private GuildMode mode { get; set; }
    private Text txtName;
    private Text txtDescription;
    /// <summary>
    /// Updated only in the Accurate branch; other modes leave the old value, but OnPointerClick
    /// reads it only in Accurate mode.
    /// </summary>
    private bool isCompleted;
    private GameObject goEffectPoint;

    // hint
    private float hintTime;
    /// <summary>
    /// LateUpdate treats min and max as inclusive: the hint is stopped when the team level is above
    /// max or below min.
    /// </summary>
    private int hintLevelMin;
    private int hintLevelMax;
    /// <summary>
    /// Seconds without input before the hint plays; also the gap before the timer is rearmed after
    /// it fires.
    /// </summary>
    private float hintCoolDown;
    private EffectCtrl hintEffect;

    public void BindController()
    {
        txtName = this.gameObject.GetChildControl<Text>("Go_QuestName/Txt_Name");
        txtDescription = this.gameObject.GetChildControl<Text>("Go_Intro/Txt_Intro");
        goEffectPoint = this.transform.Find("Go_UIEffect").gameObject;
        hintLevelMin = RefGeneral.GetIntValue("AFKLevelRequireMin", 0);
        hintLevelMax = RefGeneral.GetIntValue("AFKLevelRequireMax", 0);
        hintCoolDown = RefGeneral.GetFloatValue("AFKTime", 0f);
    }

    private void OnEnable()
    {
        // Each enable restarts the idle countdown from now; hintCoolDown is 0 until BindController
        // has run.
        hintTime = Time.time + hintCoolDown;
    }

    public void SetActive(bool _isActive)
    {
        // The hint is stopped before deactivation because LateUpdate does not run on an inactive
        // object and could not clear it.
        if (!_isActive) { StopHintEffect(); }
        this.gameObject.SetActive(_isActive);
    }

    /// <summary>
    /// _id and _progress are used only in Accurate mode; the other modes pass the defaults and show
    /// fixed localized text.
    /// </summary>
    public void SetGuideContent(GuildMode _mode, int _id = 0, QuestProgress _progress = default(QuestProgress))
    {
        // 重新设置前先停住背景的特效
        Singleton<SFXPlay>.Instance.Stop(txtName.gameObject);
        Singleton<SFXPlay>.Instance.Stop(txtDescription.gameObject);

        this.mode = _mode;

        switch (_mode)
        {
            case GuildMode.Accurate:
                // A completed quest gets the green name with the finish suffix and looping
                // effects; otherwise the description shows a current/total count.
                this.isCompleted = _progress.IsCompleted();
                if (this.isCompleted)
                {
                    Singleton<SFXPlay>.Instance.PlayUIEffect(txtName.gameObject, "E_MainQuestIntro_1", 1f, true);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(txtDescription.gameObject, "E_MainQuestIntro_2", 1f, true);
                    DrawCompletedInfo(_id, _progress);
                }
                else
                {
                    DrawBaseInfo(_id, _progress);
                }
                break;
            case GuildMode.MainLine:
                txtName.text = GameMessage.GetLang("MainLineTitle");
                txtDescription.text = GameMessage.GetLang("MainLineDes");
                txtName.color = Constant.CatColorWhite;
                txtDescription.color = Constant.CatColorWhite;
                break;
            case GuildMode.Daily:
                txtName.text = GameMessage.GetLang("DailyGuideTitle");
                txtDescription.text = GameMessage.GetLang("DailyGuideDes");
                txtName.color = Constant.CatColorWhite;
                txtDescription.color = Constant.CatColorWhite;
                break;
            case GuildMode.Achievement:
                txtName.text = GameMessage.GetLang("AhGuideTitle");
                txtDescription.text = GameMessage.GetLang("AhGuideDes");
                txtName.color = Constant.CatColorWhite;
                txtDescription.color = Constant.CatColorWhite;
                break;
        }
    }

    private void DrawBaseInfo(int _id, QuestProgress _progress)
    {
        txtName.text = RefQuest.GetQuestName(_id);

        var content = string.Empty;
        content = RefQuest.GetQuestDescription(_id);

        var color = !isCompleted ? Constant.CatColorStringRed : Constant.CatColorStringGreen;
        // Current is clamped so an over-counted quest, e.g. 7 of 5, shows 5/5.
        var current = Mathf.Min(_progress.Current, _progress.Total);
        // color is the opening rich-text tag that the literal "</color>" closes, so only the
        // current count is tinted, giving e.g. "description (3/5)" with 3 coloured.
        txtDescription.text = StringUtil.StringBuild(content, " (", color, current, "</color>/", _progress.Total, ")");

        txtName.color = Constant.CatColorWhite;
        txtDescription.color = Constant.CatColorWhite;
    }

    private void DrawCompletedInfo(int _id, QuestProgress _progress)
    {
        txtName.text = StringUtil.StringBuild(RefQuest.GetQuestName(_id), GameMessage.GetLang("TaskGuildFinish"));
        string content = RefQuest.GetQuestDescription(_id);
        txtDescription.text = content;
        txtName.color = Constant.CatColorGreen;
        txtDescription.color = Constant.CatColorGreen;
    }

    /// <summary>
    /// 路线指引
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The interaction is reported before any check, so it is sent even when the stage is not a
        // MainStage.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage == null) { return; }
        switch (this.mode)
        {
            case GuildMode.Accurate:
                // The quest id comes from the processor at click time, not from the _id given to
                // SetGuideContent.
                int qid = mainStage.QMsgProcessor.GetQuestGuideId();
                if (this.isCompleted)
                {
                    // When a prerequisite quest exists, all windows are closed and the quest
                    // window opens on the main line instead of claiming the reward.
                    if (mainStage.QMsgProcessor.ExistPreQuest(qid))
                    {
                        Singleton<UIWindowController>.Instance.CloseAllWindow();
                        Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", new QuestBiz(QuestBiz.ViewType.MainLine));
                    }
                    else
                    {
                        mainStage.QMsgProcessor.GetGuideQuestAward(OnGetQuestAwardCallBack);
                    }
                }
                else
                {
                    mainStage.QGuideProcessor.GotoQuest(qid);
                }
                break;
            case GuildMode.Daily:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            case GuildMode.Achievement:
                QuicklySkipProcessor.GotoAchievement();
                break;
            case GuildMode.MainLine:
                QuicklySkipProcessor.GotoMainLineQuest();
                break;
        }
    }

    private void OnGetQuestAwardCallBack(bool _ok)
    {
        if (_ok)
        {
        }
    }

    /// <summary>
    /// The level check comes first; outside the range the hint is stopped and the timer is not
    /// moved.
    /// </summary>
    private void LateUpdate()
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value > hintLevelMax || Singleton<CharacterMgr>.Instance.TeamLevel.Value < hintLevelMin)
        {
            StopHintEffect();
            return;
        }

        // Any held key or mouse button stops the hint and restarts the countdown. Example:
        // cooldown 10, last input at t=20, so the hint plays on the first frame after t=30 and the
        // timer moves to 40.
        if (Input.anyKey) { StopHintEffect(); hintTime = Time.time + hintCoolDown; }

        if (Time.time > hintTime)
        {
            PlayHintEffect();
            hintTime = Time.time + hintCoolDown;
        }
    }
    private void PlayHintEffect()
    {
        // Only one hint instance exists; repeated calls while it plays do nothing until
        // StopHintEffect clears the reference.
        if (hintEffect == null)
        {
            hintEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UI_Click_01", 1f, true);
        }
    }
    private void StopHintEffect()
    {
        if (hintEffect != null) { Singleton<SFXPlay>.Instance.StopSfx(hintEffect); hintEffect = null; }
    }
}
