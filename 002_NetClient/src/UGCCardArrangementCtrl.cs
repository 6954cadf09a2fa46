/*
 * Drives the paged picker of cards and skills in the UGC card-setting screen, with a slide-out
 * list of six filter toggles: all, attack, defence, support, break and skill. Each page shows up
 * to CARD_NUM items, drawn with eight card controls and eight skill controls that are reused from
 * page to page. The lifecycle is OnInitGUI to find widgets, InitCtrl to bind a UGCBiz and
 * subscribe to its available-id lists, PreOpen to attach listeners, and PreClose to detach them
 * and dispose the subscriptions. Toggle choices, arrow clicks and list changes all end in
 * ShowFrame or ShowSkillFrame, which redraw the page given by mFrameIndex for the current filter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGCCardArrangementCtrl : MonoBehaviour
{
    /// <summary>
    /// Items per page, and also the size of both reusable control arrays.
    /// </summary>
    private const int CARD_NUM = 8;
    private GameObject mGoCardListRoot;
    private GameObject mGoToggleList;
    private GameObject mGoAll;
    private GameObject mGoAtk;
    private GameObject mGoDef;
    private GameObject mGoSup;
    private GameObject mGoBreak;
    private GameObject mGoSkill;
    private CardInfoCtrl[] mCardCtrlArr = new CardInfoCtrl[CARD_NUM];
    private UGCSkillItemCtrl[] mSkillCtrlArr = new UGCSkillItemCtrl[CARD_NUM];
    private Button mBtnClass;
    private Button mBtnLeft;
    private Button mBtnRight;
    private GameObject mGoToggleLeftArr;
    private GameObject mGoToggleRightArr;

    /// <summary>
    /// Local y of the toggle list when it is open, in attack mode and in defence mode.
    /// </summary>
    private float mAtkToggleUp = -36f;
    private float mDefToggleUp = -148f;

    /// <summary>
    /// Position the toggle list slides back to when it closes.
    /// </summary>
    private Vector3 mOriginalTogglePos = new Vector3(0, -672, 0);
    /// <summary>
    /// Filter for the card view. MonType.None means all cards.
    /// </summary>
    private MonType mCurShowType;
    /// <summary>
    /// True while the skill view is shown. Every redraw uses it to pick ShowSkillFrame over
    /// ShowFrame.
    /// </summary>
    private bool mInSkillFrame;
    private Toggle[] mToggles = new Toggle[6];
    /// <summary>
    /// True when the toggle list is closed, so the next SwitchToggleList opens it.
    /// </summary>
    private bool mClose = false;
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();
    private UGCBiz mUGCBiz;
    private float mUpPosY;
    private float mDownPosY;
    /// <summary>
    /// Index of the selected toggle. That toggle is hidden when the list opens.
    /// </summary>
    private int mCurToggleIndex = 0;
    /// <summary>
    /// Zero-based page number. Page n covers items n*CARD_NUM up to, but not including,
    /// (n+1)*CARD_NUM.
    /// </summary>
    private int mFrameIndex = 0;

    public void OnInitGUI()
    {
        mGoCardListRoot = transform.Find("Go_ScrollRect/Go_CardItemList").gameObject;
        mGoToggleList = transform.Find("Go_mask/Go_ToggleList").gameObject;
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i] = UGUITool.GetChildControl<Toggle>(mGoToggleList, string.Format("Toggle_{0}", i));
        }
        mGoAll = transform.Find("Btn_Class/Go_All").gameObject;
        mGoAtk = transform.Find("Btn_Class/Go_Atk").gameObject;
        mGoDef = transform.Find("Btn_Class/Go_Def").gameObject;
        mGoSup = transform.Find("Btn_Class/Go_Sup").gameObject;
        mGoBreak = transform.Find("Btn_Class/Go_Break").gameObject;
        mGoSkill = transform.Find("Btn_Class/Go_Skill").gameObject;
        mBtnClass = UGUITool.GetChildControl<Button>(gameObject, "Btn_Class");
        mBtnLeft = UGUITool.GetChildControl<Button>(gameObject, "Btn_Arrow_L");
        mBtnRight = UGUITool.GetChildControl<Button>(gameObject, "Btn_Arrow_R");
        mGoToggleLeftArr = gameObject.transform.Find("Btn_Class/Img_Adorn_ALL_L").gameObject;
        mGoToggleRightArr = gameObject.transform.Find("Btn_Class/Img_Adorn_ALL_R").gameObject;
        RectTransform rect = mGoToggleList.GetComponent<RectTransform>();
        mDownPosY = rect.localPosition.y;
        mUpPosY = mDownPosY + rect.rect.height;
        // Every slot starts hidden, and the first redraw turns on only the slots it fills.
        for (int i = 0; i < mCardCtrlArr.Length; i++)
        {
            mCardCtrlArr[i] = UGUITool.GetChildControl<CardInfoCtrl>(mGoCardListRoot, string.Format("Go_UGCCardSettingItem{0}", i + 1));
            mCardCtrlArr[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mSkillCtrlArr.Length; i++)
        {
            mSkillCtrlArr[i] = UGUITool.GetChildControl<UGCSkillItemCtrl>(mGoCardListRoot, string.Format("Go_UGCSkillSettingItem{0}", i + 1));
            mSkillCtrlArr[i].gameObject.SetActive(false);
        }
    }
    public void PreOpen()
    {
        mToggles[0].onValueChanged.AddListener(OnToggleAll);
        mToggles[1].onValueChanged.AddListener(OnToggleAtk);
        mToggles[2].onValueChanged.AddListener(OnToggleDef);
        mToggles[3].onValueChanged.AddListener(OnToggleSup);
        mToggles[4].onValueChanged.AddListener(OnToggleBreak);
        mToggles[5].onValueChanged.AddListener(OnToggleSkill);
        mBtnClass.onClick.AddListener(BtnClass_OnClick);
        mBtnLeft.onClick.AddListener(BtnLeft_OnClick);
        mBtnRight.onClick.AddListener(BtnRight_OnClick);
    }

    /// <summary>
    /// Listeners are removed before the toggles are reset, so turning toggle 0 back on does not
    /// trigger a redraw. Subscriptions are disposed last-first and the list is cleared, so a later
    /// InitCtrl starts with none.
    /// </summary>
    public void PreClose()
    {
        mToggles[0].onValueChanged.RemoveAllListeners();
        mToggles[1].onValueChanged.RemoveAllListeners();
        mToggles[2].onValueChanged.RemoveAllListeners();
        mToggles[3].onValueChanged.RemoveAllListeners();
        mToggles[4].onValueChanged.RemoveAllListeners();
        mToggles[5].onValueChanged.RemoveAllListeners();
        mBtnClass.onClick.RemoveAllListeners();
        mBtnLeft.onClick.RemoveAllListeners();
        mBtnRight.onClick.RemoveAllListeners();
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].isOn = false;
        }
        mClose = false;
        mToggles[0].isOn = true;
        mCurToggleIndex = 0;
    }

    /// <summary>
    /// Defence mode hides the skill toggle and watches only the defence card list. Attack mode
    /// watches both the attack skill list and the attack card list. All toggles are then switched
    /// off and the list is marked closed, so no filter is active until one is picked.
    /// </summary>
    public void InitCtrl(UGCBiz biz)
    {
        mUGCBiz = biz;
        mCurShowType = MonType.None;
        mInSkillFrame = false;
        if (mUGCBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
        {
            mToggles[5].gameObject.SetActive(false);
            subscribe.Add(mUGCBiz.mDefAvaliableCardIds.Subscribe(x => { OnAvaliableCardListChange(x); }));
        }
        else
        {
            mToggles[5].gameObject.SetActive(true);
            subscribe.Add(mUGCBiz.mAtkAvaliableSkillIds.Subscribe(x => { OnAvaliableSkillListChange(x); }));
            subscribe.Add(mUGCBiz.mAtkAvaliableCardIds.Subscribe(x => { OnAvaliableCardListChange(x); }));
        }
        mFrameIndex = 0;
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].isOn = false;
        }
        mClose = true;
    }

    /// <summary>
    /// Each toggle handler acts only when its toggle turns on. It records the index, redraws,
    /// slides the toggle list (which closes it if it was open) and clears the selected item.
    /// </summary>
    private void OnToggleAll(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 0;
            ShowCardByType(MonType.None);
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }

    private void OnToggleAtk(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 1;
            ShowCardByType(MonType.Atk);
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }
    private void OnToggleDef(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 2;
            ShowCardByType(MonType.Def);
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }
    private void OnToggleSup(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 3;
            ShowCardByType(MonType.Sup);
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }
    private void OnToggleBreak(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 4;
            ShowCardByType(MonType.Break);
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }

    private void OnToggleSkill(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 5;
            ShowSkill();
            SwitchToggleList();
            mUGCBiz.SetCurSelectedUGCItem(null);
        }
    }
    /// <summary>
    /// Returns to the first page and redraws, then shows only the class icon for the chosen type.
    /// The All type also shows the two adornment images, and any other type shows no icon.
    /// </summary>
    private void ShowCardByType(MonType type)
    {
        mCurShowType = type;
        mInSkillFrame = false;
        mFrameIndex = 0;
        ShowFrame();
        mGoAll.SetActive(false);
        mGoAtk.SetActive(false);
        mGoDef.SetActive(false);
        mGoSup.SetActive(false);
        mGoBreak.SetActive(false);
        mGoSkill.SetActive(false);
        mGoToggleLeftArr.SetActive(false);
        mGoToggleRightArr.SetActive(false);
        switch (mCurShowType)
        {
            case MonType.None:
                mGoAll.SetActive(true);
                mGoToggleLeftArr.SetActive(true);
                mGoToggleRightArr.SetActive(true);
                break;
            case MonType.Atk:
                mGoAtk.SetActive(true);
                break;
            case MonType.Def:
                mGoDef.SetActive(true);
                break;
            case MonType.Sup:
                mGoSup.SetActive(true);
                break;
            case MonType.Break:
                mGoBreak.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Cards come first. In attack mode with no filter, the skills follow them in one sequence of
    /// cardIds.Count plus skill-count items, so a single page can hold the last cards and the first
    /// skills. Item i of the sequence goes to slot i % CARD_NUM, and any slots the page does not
    /// fill are hidden. The edit id is cleared on every redraw.
    /// </summary>
    private void ShowFrame()
    {
        List<int> cardIds = new List<int>();
        if (mCurShowType == MonType.None)
        {
            cardIds = mUGCBiz.GetAvaliableCardIds();
        }
        else
        {
            cardIds = mUGCBiz.GetAvaliableCardIdsByType(mCurShowType);
        }
        mUGCBiz.SetCurEditId(null);
        BoUGCItem boUGCItem = mUGCBiz.GetBoUGCItem();
        int maxNum = cardIds.Count;
        int start = mFrameIndex * CARD_NUM;
        int end = start + CARD_NUM;
        int index = start;
        // Example: with 11 cards on page 1 (start 8, end 16), cards 8 to 10 fill card slots 0 to
        // 2. The next loop hides card slots 3 to 7, and index is left at 11.
        for (int endLimit = Mathf.Min(cardIds.Count, end); index < endLimit; index++)
        {
            int i = index % CARD_NUM;
            mCardCtrlArr[i].gameObject.SetActive(true);
            mCardCtrlArr[i].InitCtrl(-1, mUGCBiz, boUGCItem);
            mCardCtrlArr[i].RefreshCardInfo(UGCItemCtrlState.DragSource, cardIds[index]);
        }
        for (int i = index; i < end; i++)
        {
            mCardCtrlArr[i % CARD_NUM].gameObject.SetActive(false);
        }

        int cardNum = cardIds.Count;
        if (mCurShowType == MonType.None && mUGCBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingAtk)
        {
            List<int> skillList = mUGCBiz.GetAtkAvaliableSkillList();
            maxNum += skillList.Count;
            // Continuing the example with 5 skills, index runs from 11 to 15. Skills 0 to 4 fill
            // skill slots 0 to 4, and maxNum becomes 16.
            int limit = Mathf.Min(cardNum + skillList.Count, end);
            int skillLength = 0;
            for (; index < limit; index++)
            {
                skillLength++;
                int tempIndex = index - cardNum;
                mSkillCtrlArr[tempIndex % CARD_NUM].gameObject.SetActive(true);
                mSkillCtrlArr[tempIndex % CARD_NUM].InitCtrl(UGCItemCtrlState.DragSource, skillList[tempIndex], mUGCBiz, boUGCItem);
            }
            // Skill slots not filled on this page are hidden, counting from the slot of the
            // first skill placed here.
            int firstSlot = index - skillLength - cardNum;
            // The double modulo keeps the slot distance non-negative, because C# % can return
            // negative values. With 11 cards on page 0, no skills fit and firstSlot is 8 - 0 - 11
            // = -3, yet every slot still yields at least 0 and is hidden. In the 5-skill example,
            // slots 5 to 7 are hidden.
            for (int i = 0; i < CARD_NUM; i++)
            {
                if (((i - firstSlot) % CARD_NUM + CARD_NUM) % CARD_NUM >= skillLength)
                {
                    mSkillCtrlArr[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < CARD_NUM; i++)
            {
                mSkillCtrlArr[i].gameObject.SetActive(false);
            }
        }
        // The right arrow hides once the page reaches the last item. This includes an empty list,
        // where index and maxNum are both 0. The left arrow hides on the first page. In the
        // example, index 16 equals maxNum, so only the left arrow shows.
        if (index == maxNum)
        {
            mBtnRight.gameObject.SetActive(false);
        }
        else
        {
            mBtnRight.gameObject.SetActive(true);
        }
        if (start == 0)
        {
            mBtnLeft.gameObject.SetActive(false);
        }
        else
        {
            mBtnLeft.gameObject.SetActive(true);
        }
    }

    private void ShowSkill()
    {
        mInSkillFrame = true;
        mUGCBiz.SetCurEditId(null);
        mFrameIndex = 0;
        ShowSkillFrame();
        mGoAll.SetActive(false);
        mGoAtk.SetActive(false);
        mGoDef.SetActive(false);
        mGoSup.SetActive(false);
        mGoBreak.SetActive(false);
        mGoSkill.SetActive(true);
    }

    /// <summary>
    /// Pages through the attack skill list alone, with all card slots hidden. index starts at start
    /// - 1, so after the increment it is one past the last skill placed, or equal to start when
    /// none fit. Example: with 10 skills on page 1, skills 8 and 9 fill slots 0 and 1, slots 2 to 7
    /// are hidden, and index 10 equals the count, which hides the right arrow.
    /// </summary>
    private void ShowSkillFrame()
    {
        for (int i = 0; i < CARD_NUM; i++)
        {
            mCardCtrlArr[i].gameObject.SetActive(false);
        }
        List<int> skillList = mUGCBiz.GetAtkAvaliableSkillList();
        BoUGCItem boUGCItem = mUGCBiz.GetBoUGCItem();
        int start = mFrameIndex * CARD_NUM;
        int end = start + CARD_NUM;
        int index = start - 1;
        for (int endLimit = Mathf.Min(end, skillList.Count), i = start; i < endLimit; i++)
        {
            index = i;
            mSkillCtrlArr[i % CARD_NUM].gameObject.SetActive(true);
            mSkillCtrlArr[i % CARD_NUM].InitCtrl(UGCItemCtrlState.DragSource, skillList[i], mUGCBiz, boUGCItem);
        }
        index++;
        for (int i = index; i < end; i++)
        {
            mSkillCtrlArr[i % CARD_NUM].gameObject.SetActive(false);
        }
        if (index == skillList.Count)
        {
            mBtnRight.gameObject.SetActive(false);
        }
        else
        {
            mBtnRight.gameObject.SetActive(true);
        }
        if (start == 0)
        {
            mBtnLeft.gameObject.SetActive(false);
        }
        else
        {
            mBtnLeft.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The page is rebuilt from the UGCBiz getters rather than from the argument. The rebuild is
    /// passed to MergeExcuteMgr.Excute instead of running here.
    /// </summary>
    private void OnAvaliableCardListChange(List<int> avaliableList)
    {
        SingletonMonoBehaviour<MergeExcuteMgr>.Instance.Excute(
            ShowCardByTypeImpl);
    }

    private void ShowCardByTypeImpl()
    {
        if (mInSkillFrame)
        {
            ShowSkillFrame();
        }
        else
        {
            ShowFrame();
        }
    }

    /// <summary>
    /// Skill list changes redraw at once, choosing the view the same way ShowCardByTypeImpl does.
    /// </summary>
    private void OnAvaliableSkillListChange(List<int> avaliableSkillList)
    {
        if (mInSkillFrame)
        {
            ShowSkillFrame();
        }
        else
        {
            ShowFrame();
        }
    }

    private void BtnClass_OnClick()
    {
        SwitchToggleList();
    }

    /// <summary>
    /// Called both by the class button and after each toggle choice, so picking a filter from the
    /// open list also closes it.
    /// </summary>
    private void SwitchToggleList()
    {
        if (mClose)
        {
            OpenToggleList();
            mClose = false;
        }
        else
        {
            CloseToggleList();
            mClose = true;
        }
    }

    /// <summary>
    /// The current filter's toggle is hidden because it is already active, and defence mode also
    /// hides the skill toggle. The list slides over 0.5 seconds to the open height for the current
    /// mode.
    /// </summary>
    private void OpenToggleList()
    {
        for (int i = 0; i < 6; i++)
        {
            mToggles[i].gameObject.SetActive(true);
        }

        mToggles[mCurToggleIndex].gameObject.SetActive(false);

        float y = 0;
        if (mUGCBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingAtk)
        {
            y = mAtkToggleUp;
        }
        else
        {
            y = mDefToggleUp;
            mToggles[5].gameObject.SetActive(false);
        }

        iTween.MoveTo(mGoToggleList, iTween.Hash("position", mOriginalTogglePos.SetY(y), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    private void CloseToggleList()
    {
        iTween.MoveTo(mGoToggleList, iTween.Hash("position", mOriginalTogglePos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// There is no bound check here. ShowFrame and ShowSkillFrame show this arrow only when the
    /// page start is above 0, and a hidden button cannot be clicked, so mFrameIndex never goes
    /// negative through it.
    /// </summary>
    private void BtnLeft_OnClick()
    {
        mFrameIndex--;
        if (mInSkillFrame)
        {
            ShowSkillFrame();
        }
        else
        {
            ShowFrame();
        }
        mUGCBiz.SetCurSelectedUGCItem(null);
    }

    /// <summary>
    /// Relies in the same way on the right arrow being hidden on the last page. Both arrows clear
    /// the selected item after redrawing.
    /// </summary>
    private void BtnRight_OnClick()
    {
        mFrameIndex++;
        if (mInSkillFrame)
        {
            ShowSkillFrame();
        }
        else
        {
            ShowFrame();
        }
        mUGCBiz.SetCurSelectedUGCItem(null);
    }
}
