/*
 * Draws one chapter row of the star reward window and handles its clicks. StageStarRewardData
 * carries a chapter's star counts, unlock flags and claimed flags; Init binds child widgets on
 * first use, then sets lock icons, star counts, chest sprites and red points from it, and opens
 * the difficulty list when a reward is claimable. Clicking the row toggles the list with a
 * half-second animation during which clicks are ignored. Difficulty and chest buttons either claim
 * the chapter reward through the parent window, jump to a stage or preview the chest, and the
 * claim callbacks write back into the data object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// One chapter's star state, filled by StageStarRewardBiz.Init; the row keeps the object it is
/// given and its claim callbacks write the claimed flags back into it.
/// </summary>
public class StageStarRewardData
{
    //章节数据
    public RefChapter refdata;
    //normal 星星奖励数量
    public int normalStageStarNum;
    //hard 星星进度
    public int hardStageStarNum;
    //normal章节是否解锁
    public bool isNormalUnLock;
    //hard章节是否解锁
    public bool isHardUnLock;
    //普通章节奖励是否领取
    public bool isNormalGetReward;
    //困难章节奖励是否领取
    public bool isHardGetReward;
    //章节总星数
    public int totalStarNum;
    //困难章节总星数
    public int eliteTotalStarNum;
}

/// <summary>
/// Attached to the row object; every child path used in BindController must exist under it.
/// </summary>
public class StageStarRewardCtr : MonoBehaviour,IPointerClickHandler
{

    private Text       Txt_ChapterName;               //章节名字
    private Text       Txt_Name;                      //章节名字
    private Image      Img_RedPoint;
    private Text       Txt_Num;                      //章节总星数
    private GameObject Go_Lock;
    private GameObject Go_DifficultyList;
    private GameObject Go_Info;
    private Image Img_Btn;
    private GameObject Go_Difficulty0;
    private GameObject Go_Difficulty1;
    private Text       Txt_Num_Normal;
    private Text       Txt_Num_Elite;
    private Text       Txt_Num_Nightmare;
    private Button     Btn_Bg_Normal;
    private Button     Btn_Bg_Elite;
    private Image Img_RedPoint_Total;
    private Image Img_RedPoint_Normal;
    private Image Img_RedPoint_Elite;
    private Image Img_RedPoint_Nightmare;
    private Image Img_Lock_Normal;
    private Image Img_Lock_Elite;
    private Image Img_Lock_Nightmare;
    private Image Img_Arrow_Normal;
    private Image Img_Arrow_Elite;
    private Image Img_Arrow_Nightmare;
    private Image Img_Normal;
    private Image Img_Elite;
    private GameObject Go_Clear_Nightmare;
    private Button Btn_Chest_Normal;
    private Button Btn_Chest_Elite;






    private StageStarRewardWin parent;
    private StageStarRewardData data;
    private Animator animator;
    //播放动画中禁止点击
    private bool isPlayingAnim;
    /// <summary>
    /// Keeps BindController to a single run so listeners are added once, and tells OnDestroy
    /// whether there are listeners to remove.
    /// </summary>
    private bool alreadyBindController;
        void Awake()
    {

    }

    /// <summary>
    /// Finds widgets by fixed child paths; both difficulty rows use the same child names under
    /// Go_Difficulty0 for normal and Go_Difficulty1 for elite, and their background buttons are the
    /// children named Btn_Nightmare.
    /// </summary>
    void BindController()
    {
         Txt_ChapterName = UGUITool.GetChildControl<Text>(gameObject, "Go_ChapterName/Txt_ChapterName");
         Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
         Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_Star/Txt_Num");
         Go_DifficultyList = transform.Find("Go_DifficultyList").gameObject;
         // The animator on the difficulty list plays the open and close clips.
         animator = Go_DifficultyList.GetComponent<Animator>();
         Go_Lock = transform.Find("Go_Lock").gameObject;
         Go_Info = transform.Find("Go_Info").gameObject;
         Img_Btn = UGUITool.GetChildControl<Image>(gameObject, "Btn_Arrow/Img_Btn");
         Go_Difficulty0 = Go_DifficultyList.transform.Find("Go_Difficulty0").gameObject;
         Go_Difficulty1 = Go_DifficultyList.transform.Find("Go_Difficulty1").gameObject;
         Img_RedPoint_Total = UGUITool.GetChildControl<Image>(Go_Info, "Img_RedPoint");
         Txt_Num_Normal = UGUITool.GetChildControl<Text>(Go_Difficulty0, "Go_TotalStar/Txt_Num");
         Btn_Bg_Normal = UGUITool.GetChildControl<Button>(Go_Difficulty0, "Btn_Nightmare");
         Img_RedPoint_Normal = UGUITool.GetChildControl<Image>(Go_Difficulty0, "Img_RedPoint");
         Img_Lock_Normal = UGUITool.GetChildControl<Image>(Go_Difficulty0, "Img_Lock");
         Img_Arrow_Normal = UGUITool.GetChildControl<Image>(Go_Difficulty0, "Img_Arrow");
        Btn_Chest_Normal = UGUITool.GetChildControl<Button>(Go_Difficulty0, "Btn_Chest");
         Txt_Num_Elite = UGUITool.GetChildControl<Text>(Go_Difficulty1, "Go_TotalStar/Txt_Num");
         Btn_Bg_Elite = UGUITool.GetChildControl<Button>(Go_Difficulty1, "Btn_Nightmare");
         Img_RedPoint_Elite = UGUITool.GetChildControl<Image>(Go_Difficulty1, "Img_RedPoint");
         Img_Lock_Elite = UGUITool.GetChildControl<Image>(Go_Difficulty1, "Img_Lock");
         Img_Arrow_Elite = UGUITool.GetChildControl<Image>(Go_Difficulty1, "Img_Arrow");
         Btn_Chest_Elite = UGUITool.GetChildControl<Button>(Go_Difficulty1, "Btn_Chest");

         // Chest icons are the Img_Icon children of the chest buttons, so the chest buttons must
         // be bound before these lines.
         Img_Normal= UGUITool.GetChildControl<Image>(Btn_Chest_Normal.gameObject, "Img_Icon");
         Img_Elite = UGUITool.GetChildControl<Image>(Btn_Chest_Elite.gameObject, "Img_Icon");

        Btn_Bg_Normal.onClick.AddListener(Btn_Bg_Normal_OnClick);
        Btn_Bg_Elite.onClick.AddListener(Btn_Bg_Elite_OnClick);
        Btn_Chest_Normal.onClick.AddListener(Btn_Chest_Normal_OnClick);
        Btn_Chest_Elite.onClick.AddListener(Btn_Chest_Elite_OnClick);
    }

    void OnDestroy()
    {

        // Without this check the button fields would be null if Init never ran.
        if (alreadyBindController)
        {
            this.Btn_Bg_Normal.onClick.RemoveAllListeners();
            this.Btn_Bg_Elite.onClick.RemoveAllListeners();
            this.Btn_Chest_Normal.onClick.RemoveAllListeners();
            this.Btn_Chest_Elite.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Can be called again on the same row; later calls skip binding and redraw everything from the
    /// new data. The redChapterID argument is not read here.
    /// </summary>
    public void Init(StageStarRewardData _data, StageStarRewardWin _parent,int redChapterID)
    {
        if (!alreadyBindController)
        {
            BindController();
            alreadyBindController = true;
        }

        parent = _parent;
        data = _data;

        // Title is the localized chapter word, a space, then the id, so chapter 3 ends in " 3".
        Txt_ChapterName.text = GameMessage.GetLang("ChapterConstant") + " " + data.refdata.ChapterId.ToString();
        Txt_Name.text = GameMessage.GetLang(data.refdata.Name);
        //解锁情况
        if (_data.isNormalUnLock)
        {
            // A locked normal difficulty locks the whole row: the lock overlay replaces the info
            // panel and the normal and total counts are not written.
            Go_Lock.SetActive(false);
            Go_Info.SetActive(true);
            Txt_Num_Normal.text = string.Format("{0}/{1}", data.normalStageStarNum, data.totalStarNum);
            Img_RedPoint_Normal.gameObject.SetActive(data.normalStageStarNum >= data.totalStarNum && !_data.isNormalGetReward);
            Img_Arrow_Normal.gameObject.SetActive(true);
            Img_Lock_Normal.gameObject.SetActive(false);
            // Info panel total adds both difficulties, e.g. 10 of 12 normal and 4 of 12 elite
            // shows 14/24.
            Txt_Num.text = string.Format("{0}/{1}", data.normalStageStarNum + data.hardStageStarNum, data.totalStarNum + data.eliteTotalStarNum);
        }
        else
        {
            Go_Lock.SetActive(true);
            Go_Info.SetActive(false);
            Img_Arrow_Normal.gameObject.SetActive(false);
            Img_Lock_Normal.gameObject.SetActive(true);
            Img_RedPoint_Normal.gameObject.SetActive(false);
        }
        if (_data.isHardUnLock)
        {
            Txt_Num_Elite.text = string.Format("{0}/{1}", data.hardStageStarNum, data.eliteTotalStarNum);
            Img_RedPoint_Elite.gameObject.SetActive(data.hardStageStarNum >= data.eliteTotalStarNum && !_data.isHardGetReward);
            Img_Arrow_Elite.gameObject.SetActive(true);
            Img_Lock_Elite.gameObject.SetActive(false);
        }
        else
        {
            // A locked elite difficulty shows 0 earned stars whatever its stored count.
            Txt_Num_Elite.text = string.Format("{0}/{1}", 0, data.eliteTotalStarNum);
            Img_Arrow_Elite.gameObject.SetActive(false);
            Img_Lock_Elite.gameObject.SetActive(true);
            Img_RedPoint_Elite.gameObject.SetActive(false);
        }
        //章节奖励领取情况
        if (data.isNormalGetReward)
        {
            // Open or closed chest sprite follows the claimed flag alone, including for a locked
            // difficulty.
            RefIcon.SetSprite(Img_Normal, "Icon_Chest_05_Open");
        }
        else
        {
            RefIcon.SetSprite(Img_Normal, "Icon_Chest_05_Close");
        }
        if (data.isHardGetReward)
        {
            RefIcon.SetSprite(Img_Elite, "Icon_Chest_06_Open");
        }
        else
        {
            RefIcon.SetSprite(Img_Elite, "Icon_Chest_06_Close");
        }


        //判断红点
        if (isRedPoint())
        {
            // A claimable reward opens the list at once without the animation; the arrow rotated
            // 180 degrees marks the open state, matching PlayOpenAnim.
            Go_DifficultyList.SetActive(true);
            Go_Info.SetActive(false);
            Img_Btn.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Go_DifficultyList.SetActive(false);           
            Img_Btn.gameObject.transform.localEulerAngles = Vector3.zero;
        }
        // Img_RedPoint_Total sits under Go_Info, so it is only visible while the list is closed
        // and the info panel is shown.
        Img_RedPoint_Total.gameObject.SetActive(isRedPoint());



        MainStage stage =Singleton<StageMgr>.Instance.Stage as MainStage;
    }

 
    public void OnPointerClick(PointerEventData eventData)
    {
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp(gameObject);
        // Locked chapters and clicks during an animation only play the refusal sound.
        if (!this.data.isNormalUnLock || isPlayingAnim )
        {
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_UI_nop", Vector3.zero);
            return;
        }
            
        // activeInHierarchy picks the direction: an inactive list opens, an active one closes.
        if (!Go_DifficultyList.activeInHierarchy)
        {       
            // StartCoroutine runs the coroutine up to its first wait before returning, so the
            // arrow and total red point change at once.
            StartCoroutine("PlayOpenAnim");
            Go_DifficultyList.SetActive(true);
            Go_Info.SetActive(false);
        }

        else
        {    StartCoroutine("PlayCloseAnim");
             // The info panel returns immediately, while the list stays active until PlayCloseAnim
             // hides it after the wait.
             Go_Info.SetActive(true);
        }



        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", Vector3.zero);

    }
    IEnumerator PlayOpenAnim()
    {
        isPlayingAnim = true;
        animator.Play("DifficultyListOpen");
        Img_Btn.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        Img_RedPoint_Total.gameObject.SetActive(false);
        // The 0.5 second wait is how long further row clicks stay blocked.
        yield return new WaitForSeconds(0.5f);
        isPlayingAnim = false;
    }
    IEnumerator PlayCloseAnim()
    {
        isPlayingAnim = true;
        animator.Play("DifficultyListClose");
        Img_Btn.gameObject.transform.localEulerAngles = Vector3.zero;
        // When closing, the total red point reappears if a reward is still claimable.
        Img_RedPoint_Total.gameObject.SetActive(isRedPoint());
        yield return new WaitForSeconds(0.5f);
        Go_DifficultyList.SetActive(false);
        isPlayingAnim = false;
    }

    /// <summary>
    /// When unlocked there are three outcomes: all stars earned and claimed shows a tip, all earned
    /// and unclaimed claims the reward unless the bag is full, otherwise it jumps to a stage to
    /// earn more.
    /// </summary>
    void Btn_Bg_Normal_OnClick()
    {
        if (data.isNormalUnLock)
        {
            if (data.normalStageStarNum >= data.totalStarNum)
            {
                if (data.isNormalGetReward)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("StageRewardGainReward"),200f,1f);
                }
                else
                {
                    //背包已满
                    if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
                    {
                        // The claim stops here, before any request is sent, when the item stack
                        // limit is exceeded.
                        GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                        return;
                    }

                    parent.SendGetChapterReward(data.refdata.ChapterId, ChapterLevelType.Normal, GetNormalChapterRewardCallBack);
                }
            }
            else
            {
                BtnEliteAndNormal_OnClick(ChapterLevelType.Normal);
            }
        }
        else
        {
            GameMessage.TipsMessage("普通难度还未解锁",200f,1f);
        }
    }

    /// <summary>
    /// Same flow as the normal background button, for the elite difficulty and its own star counts
    /// and flags.
    /// </summary>
    void Btn_Bg_Elite_OnClick()
    {
        if (data.isHardUnLock)
        {
            if (data.hardStageStarNum >= data.eliteTotalStarNum)
            {
                if (data.isHardGetReward)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("StageRewardGainReward"), 200f, 1f);
                }
                else
                {
                    //背包已满
                    if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
                    {
                        GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                        return;
                    }

                    parent.SendGetChapterReward(data.refdata.ChapterId, ChapterLevelType.Elite, GetEliteChapterRewardCallBack);

                }
            }
            else
            {
                BtnEliteAndNormal_OnClick(ChapterLevelType.Elite);
            }
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StageRewardNeedunLock"),200f,1f);
        }
    }

    /// <summary>
    /// Walks the difficulty's stage ids in order, skipping ids with no RefChallenge, and stops at
    /// the first stage whose star count is not 3. Example: ids 101, 102, 103 with 3, 3 and 1 stars
    /// go to 103; if all have 3 stars the last valid id is used; if none is valid stageId stays 0.
    /// </summary>
    void BtnEliteAndNormal_OnClick(ChapterLevelType type)
    {
        List<int> stageIds = null;
        if (type== ChapterLevelType.Normal)
        {
            stageIds = data.refdata.ChallengeIds;
        }
        else if (type == ChapterLevelType.Elite)
        {
            stageIds = data.refdata.EliteID;
        }

        // An empty or missing list only logs an error, and no jump happens.
        if (stageIds == null || stageIds.Count <= 0)
        {
            CatDebugger.LogError("章节没有任何关卡：" + data.refdata.ChapterId);
            return;
        }

        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int stageId = 0;
        for(int i = 0; i < stageIds.Count; i += 1)
        {
            RefChallenge refChallenge = RefChallenge.GetRefdata(stageIds [i]);
            if (refChallenge == null)
            {
                CatDebugger.LogError("该id找不到关卡："+ stageIds [i]);
                continue;
            }

            // Set before the star check so a fully starred last stage still becomes the target.
            stageId = stageIds [i];

            if (chapterModel.GetChallengeStarData(stageIds [i]) != 3)
            {
                break;
            }
        }

        QuicklySkipProcessor.GotoSinglePlayerChallenge(stageId);

    }


    /// <summary>
    /// With too few stars it only previews the chest contents listed in
    /// RefchallengeChapterStarReward for this chapter; with enough it claims or shows the
    /// already-claimed tip.
    /// </summary>
    void Btn_Chest_Normal_OnClick()
    {

        if (data.normalStageStarNum >= data.totalStarNum)
        {
            if (data.isNormalGetReward)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("StageRewardGainReward"), 200f, 1f);
            }
            else
            {
                parent.SendGetChapterReward(data.refdata.ChapterId, ChapterLevelType.Normal, GetNormalChapterRewardCallBack);
            }
        }
        else
        {
            // Looks up the chapter entry twice, once for the reward ids and once for their counts.
            parent.ShowChapterChestReward(RefchallengeChapterStarReward.GetRefData(data.refdata.ChapterId).normalReward,RefchallengeChapterStarReward.GetRefData(data.refdata.ChapterId).normalRewardNum);
        }
    }

    /// <summary>
    /// Elite counterpart of the normal chest button, using the elite reward columns.
    /// </summary>
    void Btn_Chest_Elite_OnClick()
    {
        if (data.hardStageStarNum >= data.eliteTotalStarNum)
        {
            if (data.isHardGetReward)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("StageRewardGainReward"), 200f, 1f);
            }
            else
            {
                parent.SendGetChapterReward(data.refdata.ChapterId, ChapterLevelType.Elite, GetEliteChapterRewardCallBack);

            }
        }
        else
        {
            parent.ShowChapterChestReward(RefchallengeChapterStarReward.GetRefData(data.refdata.ChapterId).EliteReward,RefchallengeChapterStarReward.GetRefData(data.refdata.ChapterId).EliteRewardNum); 
        }
    }

    /// <summary>
    /// Called by the parent once the claim response arrives; a failed claim changes nothing. On
    /// success it updates the shared data so isRedPoint and later clicks see the reward as claimed.
    /// </summary>
    void GetNormalChapterRewardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            data.isNormalGetReward = true;
            RefIcon.SetSprite(Img_Normal,"Icon_Chest_05_Open");
 
            Img_RedPoint_Normal.gameObject.SetActive(false);
            // Hides the total red point as well, without rechecking the elite difficulty.
            Img_RedPoint_Total.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Same as the normal callback, for the elite flag, sprite and red point.
    /// </summary>
    void GetEliteChapterRewardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            data.isHardGetReward = true;
            RefIcon.SetSprite(Img_Elite, "Icon_Chest_06_Open");
    
            Img_RedPoint_Elite.gameObject.SetActive(false);
            Img_RedPoint_Total.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True when either difficulty has all its stars and an unclaimed reward. Unlike
    /// StageStarRewardBiz there is no unlock or nonzero-star check, so a difficulty at 0 of 0 stars
    /// with no claim counts as red.
    /// </summary>
    bool isRedPoint()
    {
        bool isRed = false;
        if ((data.normalStageStarNum >= data.totalStarNum && !data.isNormalGetReward) || (data.hardStageStarNum >= data.eliteTotalStarNum && !data.isHardGetReward))
        {
            isRed = true;
        }
        return isRed;
    }
}
