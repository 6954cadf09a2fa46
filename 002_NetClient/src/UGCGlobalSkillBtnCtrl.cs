/*
 * Drives the global skill button: its icon, a cooldown mask with a whole-second count, casting on
 * click, and an info window after a press held over one second. Awake finds the children and hooks
 * press events. Initialize must supply the battle biz before the first Update, which reads the
 * cooldown from it every frame. The ready message re-enables the button and hides the mask. A
 * subscription, released in UnInitialize, refreshes the icon when the controlled player changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class UGCGlobalSkillBtnCtrl : MonoBehaviour
{
    private UIEventListener m_EventListener;
    private Button m_BtnGlobalSkill;
    private Image mImgIcon;
    /// <summary>
    /// Serialized, but Awake overwrites both with lookups under the button, so inspector values are
    /// not kept.
    /// </summary>
    [SerializeField]
    private Image mImgMask;
    [SerializeField]
    private Text mTxtCountDownNum;


    private UGCBattleWinBiz m_WinBiz;
    private float m_PressTime;

    private List<IDisposable> m_Subscribe = new List<IDisposable>();
    /// <summary>
    /// True when no long press is pending: OnPress clears it, and Update opening the window or
    /// OnPressEnd sets it back, so releasing before one second cancels the window.
    /// </summary>
    private bool m_IsShowSkillInfoWin = true;

    void Awake()
    {

        m_BtnGlobalSkill = UGUITool.GetChildControl<Button>(gameObject, "Btn_GlobalSkill_0");
        m_EventListener = m_BtnGlobalSkill.GetComponent<UIEventListener>();
        mImgIcon = UGUITool.GetChildControl<Image>(m_BtnGlobalSkill.gameObject, "Img_Icon");
        mImgMask = UGUITool.GetChildControl<Image>(m_BtnGlobalSkill.gameObject, "Img_Mask");
        mTxtCountDownNum = UGUITool.GetChildControl<Text>(m_BtnGlobalSkill.gameObject, "Txt_CountDown");

        m_EventListener.onPress += OnPress;
        m_EventListener.onPressEnd += OnPressEnd;

    }

    void OnPressEnd()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BattleSkillInfoWin");
        m_IsShowSkillInfoWin = true;
    }

    void OnPress(PointerEventData eventData)
    {
        m_PressTime = Time.time;
        m_IsShowSkillInfoWin = false;
    }

    void OnEnable()
    {
        MsgSender.RegisterMsg(SendType.E_UGCGlobalSkillReady, OnGlobaleSkillCanCast);

    }

    void OnControlledPlayerChange(Player player)
    {
        SetIcon(m_WinBiz.GetUsedGlobalSkill());
    }

    void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.E_UGCGlobalSkillReady, OnGlobaleSkillCanCast);

    }

    void OnGlobaleSkillCanCast(params object[] skillId)
    {
        m_BtnGlobalSkill.interactable = true;
        // Scaling to zero hides the mask and count without deactivating them.
        mImgMask.rectTransform.localScale = Vector3.zero;
        mTxtCountDownNum.rectTransform.localScale = Vector3.zero;
    }


    void Update()
    {
        if (m_WinBiz.GetGlobalSkillCd() > 0f)
        {
            mImgMask.rectTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            mTxtCountDownNum.rectTransform.localScale = Vector3.one;
            // The int cast truncates, so 3.7 shows 3 and the last fraction below one shows 0.
            mTxtCountDownNum.text = ((int)m_WinBiz.GetGlobalSkillCd()).ToString();
        }
        else
        {
            mImgMask.rectTransform.localScale = Vector3.zero;
            mTxtCountDownNum.rectTransform.localScale = Vector3.zero;
        }

        if (m_IsShowSkillInfoWin == false)
        {
            // A press at time 10.0 opens the window on the first frame after 11.0; the flag is set
            // back whether or not a skill was found, so this runs at most once per press.
            if (Time.time - m_PressTime > 1.0f)
            {
                Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
                if (player != null)
                {
                    int iRefdataId = player.ActorData.Refdata.Id;

                    // Joins the hero's refdata id with the GlobalSkill operate type, e.g. hero 12
                    // gives 1200 plus that type's value.
                    int skillRefdataId = iRefdataId * 100 + (int)BattleWinMgr.EBattleOperateType.GlobalSkill;

                    RefSkill refSkill = RefSkill.GetRefData(skillRefdataId);

                    if (refSkill != null)
                    {
                        if (refSkill.Id != 0)
                        {
                            int iSkillLevel = HeroSkillTrainBiz.QueryUGCSkillLevel(iRefdataId);

                            BattleSkillInfoWinBiz infoWinBiz = new BattleSkillInfoWinBiz(iRefdataId, refSkill, iSkillLevel);
                            infoWinBiz.positionOffset = new Vector3(-178f, 336f, 0f);
                            Singleton<UIWindowController>.Instance.OpenWindowSync("BattleSkillInfoWin", infoWinBiz);
                        }
                    }
                }

                m_IsShowSkillInfoWin = true;
            }
        }


    }

    public void Initialize(UGCBattleWinBiz biz)
    {
        m_WinBiz = biz;

        m_BtnGlobalSkill.gameObject.SetActive(true);
        SetIcon(m_WinBiz.GetUsedGlobalSkill());
        m_BtnGlobalSkill.onClick.AddListener(OnGlobalSkill_1_Clicked);

        m_Subscribe.Add(Singleton<BattleWinMgr>.Instance.ControlledPlayer
            .Subscribe(x => { OnControlledPlayerChange(x); }));
    }

    public void UnInitialize()
    {
        UGUITool.DisposeSubscribeList(m_Subscribe);
    }

    void SetIcon(int globalSkillId)
    {
        RefUGCGlobalSkill refSkill = RefUGCGlobalSkill.GetRefData(globalSkillId);

        RefIcon.SetSprite(mImgIcon, refSkill.Icon);
    }

    private void OnGlobalSkill_1_Clicked()
    {
        if (m_WinBiz.IsGlobalSkillCanCast())
        {
            m_WinBiz.CastGlobalSkill();
            // Shows the mask at once on a successful cast; Update then keeps it in step with the
            // cooldown on later frames.
            mImgMask.rectTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            mTxtCountDownNum.rectTransform.localScale = Vector3.one;
        }
    }

}
