/*
 * Shows one global-skill slot and applies the player's pending skill choice to it. The biz holds
 * an alternative (pending) skill id. Clicking the slot, or ending a drag while the pointer is over
 * it, sets, swaps or removes the slot's skill, depending on whether the slot id and the pending id
 * are above zero. A successful change redraws the slot, plays the placement effect where one is
 * defined and resets the pending id to 0. Pointer enter and exit record which slot is under the
 * pointer. The update event makes the slot shake while a pending id is nonzero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCEditSkillContainer : MonoBehaviour, IPointerClickHandler, IPointerExitHandler,IPointerEnterHandler
{
     RectTransform m_RectTransform;
    public RectTransform rectTransform
    {
        get
        {
            return m_RectTransform ?? (m_RectTransform = transform as RectTransform);
        }
    }

    PingPongRotation m_PingPongRotation;
    public PingPongRotation pingPongRotation
    {
        get
        {
            return m_PingPongRotation ?? (m_PingPongRotation = GetComponent<PingPongRotation>());
        }
    }

    public int SkillId { get; private set; }
    public int Index { get; private set; }

    GameObject goCard;
    GameObject goNull;
    GameObject goEffectPoint;
    Image imgCard;
    Image imgFrame;
    Text txtLevel;

    UGCBattlePrepareBiz biz;
    BoUGCItem itemBiz;

    public void Init(int _index, int _skillId, UGCBattlePrepareBiz _biz)
    {

        Index = _index;
        SkillId = _skillId;
        biz = _biz;
        itemBiz = _biz.itemBiz;

        SetShake(false);
        DrawCardInfo(_skillId);

        // Removing the handlers before adding them means repeated Init calls never subscribe them
        // twice.
        biz.UpdateAlternativeSkillEvent -= OnAlternativeSkillUpdate;
        biz.UpdateAlternativeSkillEvent += OnAlternativeSkillUpdate;

        biz.SkillMoveEndEvent -= OnSkillMoveEnd;
        biz.SkillMoveEndEvent += OnSkillMoveEnd;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // There are three cases. An empty slot with a pending skill sets that skill. A filled slot
        // with a pending skill swaps the two. A filled slot with nothing pending removes its
        // skill. An empty slot with nothing pending does nothing.
        if (SkillId <= 0 && biz.AlterNativeSkillId > 0)
        {
            DoSetSkill(biz.AlterNativeSkillId);
        }
        else if (SkillId > 0 && biz.AlterNativeSkillId > 0)
        {
            DoSwitchSkill(biz.AlterNativeSkillId, SkillId);
        }
        else if(SkillId > 0 && biz.AlterNativeSkillId <= 0)
        {
            DoReycleSkill(SkillId);
        }
    }

    public void SetShake(bool _shake)
    {
        pingPongRotation.enabled = _shake;
        if (!_shake)
        {
            // Resetting the rotation keeps the slot from being left tilted where the shake
            // stopped.
            rectTransform.rotation = Quaternion.identity;
        }
    }

    void DoSetSkill(int _skillId)
    {
        int errorCode;

       // The biz decides whether the change is allowed. If it refuses, the slot keeps its old
       // skill, and errorCode is not read here.
       if( biz.SetSkill(_skillId,Index, out errorCode))
        {
            SkillId = _skillId;
            DrawCardInfo(SkillId);
            // Clearing the pending id makes each selection apply only once.
            biz.AppointAlternativeSkill(0);
            Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1");
        }
    }

    void DoSwitchSkill(int _newSkill, int _oldSkill)
    {
        int errorCode;

        if (biz.SwitchSkill(_newSkill, _oldSkill,Index, out errorCode))
        {

            SkillId = _newSkill;
            DrawCardInfo(SkillId);
            biz.AppointAlternativeSkill(0);
            Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1");
        }
    }

    void DoReycleSkill(int _skillId)
    {
        int errorCode;

        if (biz.RecycleSkill(_skillId, Index, out errorCode))
        {
            // 0 marks the slot as empty, which DrawCardInfo shows with the empty view.
            SkillId = 0;
            DrawCardInfo(SkillId);
            biz.AppointAlternativeSkill(0);
        }
    }
    void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;
        goNull = transform.Find("Go_Null").gameObject;
        goEffectPoint = transform.Find("Go_Effect").gameObject;
        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
    }

    void OnDisable()
    {
        // Stops any placement effect still playing on the effect point when the slot is disabled.
        Singleton<SFXPlay>.Instance.Stop(goEffectPoint);
    }

    void DrawCardInfo(int _skillId)
    {
        if (_skillId <= 0)
        {
            goNull.SetActive(true);
            goCard.SetActive(false);
        }
        else
        {
            goNull.SetActive(false);
            goCard.SetActive(true);
            // The id must be known to the item biz, because its ref data supplies the level, icon
            // and frame.
            UGCItemGlobalSkill itemSkill = itemBiz.GetGlobalSkillById(_skillId);
            RefUGCGlobalSkill refskill = itemSkill.GetRefData();
            txtLevel.text = StringUtil.StringBuild("Lv.", refskill.skillLv);
            RefIcon.SetSprite(imgCard, refskill.Icon);
            // The frame sprite name is the prefix followed by the rarity; for example, rarity 3
            // gives Adorn_Outer_edgeFrame_03.
            RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refskill.skillRare));
        }
    }

    void OnAlternativeSkillUpdate()
    {
        SetShake(biz.AlterNativeSkillId != 0);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        biz.SlideEnterSkillSlotIndex = Index;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the slot sets the shared index to 0.
        biz.SlideEnterSkillSlotIndex = 0;
    }

    void OnSkillMoveEnd()
    {
        // Only the slot whose index matches the last entered one reacts when a drag ends, and it
        // applies the same three cases as a click.
        if (biz.SlideEnterSkillSlotIndex == Index)
        {
            if (SkillId <= 0 && biz.AlterNativeSkillId > 0)
            {
                DoSetSkill(biz.AlterNativeSkillId);
            }
            else if (SkillId > 0 && biz.AlterNativeSkillId > 0)
            {
                DoSwitchSkill(biz.AlterNativeSkillId, SkillId);
            }
            else if (SkillId > 0 && biz.AlterNativeSkillId <= 0)
            {
                DoReycleSkill(SkillId);
            }
        }
    }
}
