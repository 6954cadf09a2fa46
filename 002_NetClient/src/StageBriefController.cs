/*
 * Shows one stage as an entry in a recycling scroll list: background, icon, localized name, stars,
 * lock overlay and selection highlight, taken from reference data and from the StageListBiz it is
 * handed. DrawStageInfo is the entry point. It binds child controls on first use, redraws every
 * part, and subscribes OnSelected to the biz's SelectStageEvent, so each drawn entry updates its
 * highlight when the selection changes. When the owning StageBriefSrollRect moves this entry to
 * the other end of the list, DoFirstToLast and DoLastToFirst ask it for the new stage id and
 * redraw. Each LateUpdate moves the content child sideways onto a circle around m_Center, which
 * bends the list into an arc.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class StageBriefController : InfiniteItem
{
    [SerializeField]
    private Transform m_Center;//移动参考点
    /// <summary>
    /// Circle radius before screen scaling. LateUpdate multiplies it by ScreenScaleReciprocal
    /// before comparing it with world-space distances.
    /// </summary>
    [SerializeField]
    private float m_Radius;

    private Transform content;

    private Image imgStageIcon;

    private Image imgStageBg;

    private Image Img_Win;

    private Text txtStageName;

    private StarPanel starPanel;

    private GameObject goSelected01;

    private GameObject goSelected02;

    private GameObject goLock;

    private Button button;

    /// <summary>
    /// Makes the child lookups run once, whether Awake or DrawStageInfo comes first. LateUpdate
    /// also waits on it, because content stays null until binding.
    /// </summary>
    private bool isAlreadyBindController = false;

    private int stageId;

    private StageListBiz stageListBiz;

    /// <summary>
    /// SmoothDamp velocity that LateUpdate carries from frame to frame.
    /// </summary>
    private Vector3 refPosition = Vector3.zero;

    /// <summary>
    /// Cast of the base scrollRect. It is null if the owner is not a StageBriefSrollRect, and the
    /// recycle overrides below would then fail.
    /// </summary>
    private StageBriefSrollRect stageScrollRect
    {
        get
        {
            return scrollRect as StageBriefSrollRect;
        }
    }

    public void DrawStageInfo(int _stageId, StageListBiz _biz)
    {
        stageId = _stageId;
        stageListBiz = _biz;

        // An entry can be drawn by the scroll rect before its own Awake has run, so it binds here
        // if needed.
        if (!isAlreadyBindController)
            BindController();

        // A recycled entry may still run effects from the stage it showed before. They are stopped
        // here, and OnSelected below restarts them only if this stage is the selected one.
        Singleton<SFXPlay>.Instance.Stop(content.gameObject, "E_LevelChoose_1");
        Singleton<SFXPlay>.Instance.Stop(imgStageBg.gameObject, "E_UI_Background_01");

        RefChallenge challenge = RefChallenge.GetRefdata(stageId);

        RefChapter chapter = RefChapter.GetRefData(challenge.chapterId);

        DrawStageBg(chapter.ChapterTitleBG);
        DrawStageIcon(challenge.challengeIcon);
        DrawStageName(GameMessage.GetLang(challenge.name));

        bool bl_unLock = stageListBiz.CheckStageUnLock(stageId);

        // Stays 0 unless the model supplies a count. TryGetStageStar always returns true, so its
        // result is ignored.
        int star = 0;
        stageListBiz.TryGetStageStar(stageId, out star);
        DrawStar(star);

        if (bl_unLock)
        {
            SwitchUnLockState(true);

            DrawCost(challenge.costActivity);

            // Only Normal and Elite stages reach a challenge-times call. Any other type skips it.
            switch (challenge.challengeType)
            {
                case ChapterLevelType.Normal:
                    DrawChallengeTimes(false);
                    break;
                case ChapterLevelType.Elite:
                    DrawChallengeTimes(true, 1, challenge.enterTimes);
                    break;
            }
        }
        else
        {
            SwitchUnLockState(false);
        }
        // The same entry is redrawn each time it is recycled. Clearing first keeps exactly one
        // click handler on it.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnSelectButton_Click);
        
        OnSelected();
        // The remove-then-add pair keeps one subscription per entry however many times it is
        // redrawn.
        stageListBiz.SelectStageEvent -= OnSelected;
        stageListBiz.SelectStageEvent += OnSelected;

    }

    /// <summary>
    /// 第一个Item放在最后
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // GetNextItem moves one id from the scroll rect's rear set into view and returns it.
        DrawStageInfo(stageScrollRect.GetNextItem(), stageListBiz);
    }

    /// <summary>
    /// 最后一个Item放在第一个
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // GetLastItem brings back the most recently hidden id from the front set.
        DrawStageInfo(stageScrollRect.GetLastItem(), stageListBiz);
    }

    //////////////////////////////////////////
    //                本类私有方法           //
    //////////////////////////////////////////

    private void OnSelectButton_Click()
    {

        // A locked stage only shows a tip. Clicking the stage that is already selected does
        // nothing. A successful TrySelectStage raises SelectStageEvent, which refreshes every
        // subscribed entry before StageInfoMgr is initialised for the new stage.
        if (stageListBiz.CheckStageUnLock(stageId))
        {
            if (stageId != stageListBiz.selectedStageId)
            {
                if (stageListBiz.TrySelectStage(stageId))
                {

                    Singleton<StageInfoMgr>.Instance.Init(stageId);
                }
            }
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("m_stageLock"), 200f, 1f);
        }
    }

    void LateUpdate()
    {
        if (isAlreadyBindController)
        {
            float radius = m_Radius * SingletonMonoBehaviour<CatGame>.Instance.ScreenScaleReciprocal;
            // Nothing moves while the entry is within 0.01 of the circle, so entries already in
            // place are left alone.
            if (Mathf.Abs(Vector3.Distance(content.position, m_Center.position) - radius) > 0.01f)
            {

                // Solves the circle equation for the horizontal offset: x = sqrt(r² − dy²). For
                // example, r = 100 and dy = 60 give x = 80. If dy is larger than r, the clamp
                // yields x = 0 and the entry sits level with the center.
                float x = Mathf.Sqrt(Mathf.Clamp(radius * radius - (content.position.y - m_Center.position.y) * (content.position.y - m_Center.position.y), 0f, float.MaxValue));


                // Only x changes. The positive root always places the entry to the right of
                // m_Center.
                Vector3 dest = new Vector3(m_Center.position.x + x, content.position.y, content.position.z);
                Vector3 now = Vector3.SmoothDamp(content.position, dest, ref refPosition, 0f);//Vector3.SmoothDamp是一个非常好的用来平滑动态改变值的缓和函数。
                content.position = now;
            }
        }
    }

    /// <summary>
    /// 绑定组件
    /// </summary>
    protected override void Awake()
    {
        if (!isAlreadyBindController)
            BindController();

    }

    private void BindController()
    {
        // These paths must match the prefab hierarchy. If a child is missing, Find returns null
        // and the following .gameObject access throws.
        content = transform.Find("Go_Content");

        imgStageIcon = gameObject.GetChildControl<Image>("Go_Content/Go_Background/Img_StageIcon");

        imgStageBg = gameObject.GetChildControl<Image>("Go_Content/Go_Background/Img_Stage");

        txtStageName = gameObject.GetChildControl<Text>("Go_Content/Txt_StageName");

        starPanel = new StarPanel();
        starPanel.BindController(transform.Find("Go_Content/Go_StageStar").gameObject);

        goSelected01 = transform.Find("Go_Content/Go_Background/Img_Selected").gameObject;
        goSelected02 = transform.Find("Go_Content/Go_Background/Img_SelectedMask").gameObject;
        goLock = transform.Find("Go_Content/Go_Background/Go_Lock").gameObject;
        Img_Win = gameObject.GetChildControl<Image>("Go_Content/Go_Background/Img_Win");
        // The click target is the Button on this same GameObject.
        button = GetComponent<Button>();

        isAlreadyBindController = true;
    }

    /// <summary>
    /// 绘制章节背景
    /// </summary>
    /// <param name="bg"></param>
    private void DrawStageBg(string bg)
    {
        RefIcon.SetSprite(imgStageBg, bg);

    }

    private void DrawStageIcon(string _icon)
    {
        RefIcon.SetSprite(imgStageIcon, _icon);
    }

    private void DrawStageName(string _name)
    {

        txtStageName.text = _name;
    }


    private void DrawStar(int _starNum)
    {
        starPanel.DrawStar(_starNum);
    }

    private void DrawCost(int _count)
    {
    }

    private void DrawChallengeTimes(bool _finite, int _count = 0, int _total = 0)
    {
        if (_finite)
        {
        }

    }

    private void SwitchUnLockState(bool _unLock)
    {
        // The star panel is shown in both states. Only the lock overlay follows the unlock flag.
        starPanel.SetActive(true);
        goLock.SetActive(!_unLock);
    }

    /// <summary>
    /// Runs on every SelectStageEvent for each subscribed entry. The selected entry is scaled to
    /// 1.1 and restarts its two effects. Every other entry returns to scale 1 and stops them.
    /// </summary>
    private void OnSelected()
    {
        goSelected01.SetActive(stageListBiz.selectedStageId == stageId);
        goSelected02.SetActive(stageListBiz.selectedStageId == stageId);
        RefIcon.SetSprite(Img_Win, stageListBiz.selectedStageId != stageId ? "StageListDefault" : "StageListSelected");
        if (stageListBiz.selectedStageId == stageId)
        {
            transform.localScale = new Vector3(1.1f,1.1f,1.1f);
            Singleton<SFXPlay>.Instance.Stop(content.gameObject, "E_LevelChoose_1");
            Singleton<SFXPlay>.Instance.Stop(imgStageBg.gameObject, "E_UI_Background_01");
            Singleton<SFXPlay>.Instance.PlayUIEffect(content.gameObject, "E_LevelChoose_1", 1, true, WindowType.Modal);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgStageBg.gameObject, "E_UI_Background_01", 1, true, WindowType.Modal);
        }
        else
        {
            transform.localScale = Vector3.one;
            Singleton<SFXPlay>.Instance.Stop(content.gameObject, "E_LevelChoose_1");
            Singleton<SFXPlay>.Instance.Stop(imgStageBg.gameObject, "E_UI_Background_01");
        }
    }

    /// <summary>
    /// Wraps the three star images under Go_StageStar so the controller can set a star count in one
    /// call.
    /// </summary>
    private class StarPanel
    {
        private GameObject parent;
        Image imgStar01;
        Image imgStar02;
        Image imgStar03;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgStar01 = parent.GetChildControl<Image>("Img_Star1/Img_Star");
            // The children are read in the order Img_Star1, Img_Star0, Img_Star2. That order
            // decides which image lights first.
            imgStar02 = parent.GetChildControl<Image>("Img_Star0/Img_Star");
            imgStar03 = parent.GetChildControl<Image>("Img_Star2/Img_Star");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawStar(int _star)
        {
            // Each image has its own threshold. A count of 2 shows the first two images, 3 or more
            // shows all three, and 0 or less shows none.
            imgStar01.gameObject.SetActive(_star >0);
            imgStar02.gameObject.SetActive(_star > 1);
            imgStar03.gameObject.SetActive(_star > 2);
        }
    }

}
