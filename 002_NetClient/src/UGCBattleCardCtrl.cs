/*
 * Drives one monster card in the UGC battle. InitCtrl sets the icon, rarity frame and cost text
 * from a RefMosterCard and binds the click and press handlers. The card counts as playable
 * whenever the biz's CurrentEnegry is at least the card's cardRound. In that case Update hides the
 * cost mask, press feedback works, and a click spawns the monster and plays an effect and a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FMODUnity;

public class UGCBattleCardCtrl : MonoBehaviour
{
    private Image m_ImgIcon;
    private Text m_TxtCd;
    private Image m_ImageFrame;
    private Image m_ImageMask;
    private Button m_BtnToClick;
    private RefMosterCard mRefMosterCard;
    private UGCBattleWinBiz mUGCBattleBiz;
    private ImageAction m_ImageAction;
    private RectTransform m_SelfRectTransform;
    private Vector3 m_BasePos;
    private Animator __animator;

    private void Awake()
    {
        m_SelfRectTransform = GetComponent<RectTransform>();
        GameObject go = transform.Find("Go_UGCBattleCard").gameObject;
        m_ImgIcon = UGUITool.GetChildControl<Image>(go, "Img_Icon");
        m_BtnToClick = GetComponent<Button>();
        m_ImageFrame = UGUITool.GetChildControl<Image>(go, "Img_CardFrame");
        m_ImageAction = GetComponent<ImageAction>();
        GameObject goCd = transform.Find("Go_Cd").gameObject;
        m_TxtCd = UGUITool.GetChildControl<Text>(goCd, "Txt_CD");
        m_ImageMask = UGUITool.GetChildControl<Image>(goCd, "Img_Mask");
        if (__animator == null)
        {
            __animator = GetComponent<Animator>();
        }
    }

    public void SetButtonEnable(bool enable)
    {
        // Clearing first means repeated calls never stack handlers. Passing false leaves the card
        // with no handlers at all.
        m_BtnToClick.onClick.RemoveAllListeners();
        m_ImageAction.RemovePressEvent();
        if (enable)
        {
            m_BtnToClick.onClick.AddListener(OnBtnClicked);
            m_ImageAction.SetPressEvent(0f, OnPress, OnPressUp);
        }
    }

    public void InitCtrl(UGCBattleWinBiz biz, RefMosterCard refMosterCard)
    {
        mUGCBattleBiz = biz;
        mRefMosterCard = refMosterCard;
        if (mRefMosterCard != null)
        {
            RefIcon.SetSprite(m_ImgIcon, mRefMosterCard.cardIcon);
            // The frame sprite name comes from the rarity, e.g. cardRare 3 gives
            // Adorn_Outer_edgeFrame_03.
            RefIcon.SetSprite(m_ImageFrame, string.Format("Adorn_Outer_edgeFrame_0{0}", mRefMosterCard.cardRare));
        }
        m_TxtCd.text = mRefMosterCard.cardRound.ToString();
        __animator.enabled = false;
        SetButtonEnable(true);
    }

    private void Update()
    {
        // Runs every frame, so InitCtrl must set the biz and card first. For example, energy 3
        // with cardRound 2 scales the mask to zero, while energy 1 shows it at full size.
        if (mUGCBattleBiz.CurrentEnegry >= mRefMosterCard.cardRound)
        {
            m_ImageMask.rectTransform.localScale = Vector3.zero;
        }
        else
        {
            m_ImageMask.rectTransform.localScale = Vector3.one;
        }
    }

    private void OnPress()
    {
        if (mUGCBattleBiz.CurrentEnegry >= mRefMosterCard.cardRound)
        {
            // Shrinks the card to 80% while pressed. OnPressUp restores full size only if the card
            // is still playable.
            m_SelfRectTransform.localScale = Vector3.one * 0.8f;
        }
    }

    private void OnPressUp()
    {
        if (mUGCBattleBiz.CurrentEnegry >= mRefMosterCard.cardRound)
        {
            m_SelfRectTransform.localScale = Vector3.one;
        }
    }

    private void OnBtnClicked()
    {
        if (mUGCBattleBiz.CurrentEnegry >= mRefMosterCard.cardRound)
        {
            mUGCBattleBiz.CreateAttackMonster(mRefMosterCard);
            Singleton<SFXPlay>.Instance.PlayUIEffect(m_ImgIcon.gameObject, "E_CardClick_1", 1f, true, WindowType.Normal, 0);
            // The FMOD event path is built from the card's icon name.
            RuntimeManager.PlayOneShot(string.Format("event:/ugc/{0}", mRefMosterCard.cardIcon));
        }
    }

    private void OnShowFinished()
    {
        Singleton<SFXPlay>.Instance.Play(gameObject, "E_UI_UGCBattle", 1f, true, true);
    }
}
