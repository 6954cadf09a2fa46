/*
 * Lays out one compose item as a treasure slot plus child slots Go_Shard_1 to Go_Shard_n, one per
 * required fragment. A fragment count below 1 shows in red. Clicking a fragment stores it as
 * RobBiz's selected fragment and requests its opponents. ShowAnimation plays a clip chosen by
 * fragment count and keeps a callback. AnimatorEnd plays an effect, and one second later
 * ResetAnimator returns to Idle and runs that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RobFragmentLayout : MonoBehaviour
{
    private RobBiz winBiz;
    private List<ItemSlotCtrl> itemScList = new List<ItemSlotCtrl>();

    private Animator currentAnimator;
    private string animatorName;
    public Action animationEnd;
    private EffectCtrl effectGo;

    void Awake()
    {
        currentAnimator = this.GetComponent<Animator>();
    }

    /// <summary>
    /// Needs a child Go_Shard_i for each fragment index from 1 up to the fragment count.
    /// </summary>
    public void Init(RobBiz winBiz, RobComposeItemModel model)
    {
        GameObject go_TreasureBtn = transform.Find("Go_Teasure").gameObject;
        ItemSlotCtrl treasureSc = go_TreasureBtn.GetComponent<ItemSlotCtrl>();
        treasureSc.Init(model.GetItemReward);

        for (int i = 0; i < model.GetFragmentList.Count; i++)
        {
            GameObject go_FragmentBtn = transform.Find("Go_Shard_" + (i + 1)).gameObject;
            ItemSlotCtrl fragmentSc = go_FragmentBtn.GetComponent<ItemSlotCtrl>();
            // Skips adding ItemEvent when the slot already has any handler, so calling Init again
            // on the same slots does not subscribe twice.
            if (fragmentSc.ItemEvent == null)
            {
                fragmentSc.ItemEvent += ItemEvent;
            }
            Reward _reward = model.GetFragmenReward(i);
            fragmentSc.Init(_reward).ShowCountAlways(true).ShowToolTip(_reward.Count > 0);
            setTextColor(fragmentSc, _reward);
            itemScList.Add(fragmentSc);
        }

        // The clip name follows the fragment count; three fragments give Quality_2.
        this.animatorName = "Quality_" + (model.GetFragmentList.Count - 1);
        this.winBiz = winBiz;
    }

    public void setTextColor(ItemSlotCtrl itemSc, Reward r)
    {
        if (r.Count < 1)
        {
            itemSc.txtCount.color = Constant.CatColorRed;
        }
        else
        {
            itemSc.txtCount.color = Constant.CatColorWhite;
        }
    }

    public void Clear()
    {
        for (int i = 0; i < itemScList.Count; i++)
        {
            itemScList[i].ItemEvent -= ItemEvent;
        }
    }

    void OnDestroy()
    {
        Clear();
    }

    public void ShowAnimation(System.Action aciton)
    {
        currentAnimator.Play(this.animatorName);
        // The callback is stored after the clip starts and stays until replaced; ResetAnimator
        // calls it on every run.
        animationEnd = aciton;
    }

    public void AnimatorEnd()
    {
        // Stops any earlier effect first, so only one effect is playing at a time.
        if (effectGo)
        {
            Singleton<SFXPlay>.Instance.StopSfx(effectGo);
        }
        effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_Rob_2", 1f, true, WindowType.Flag, 0);
        // Invoke finds the method by name, so ResetAnimator must keep this exact name.
        Invoke("ResetAnimator", 1f);
    }

    private void ResetAnimator()
    {
        currentAnimator.Play("Idle");
        if (animationEnd != null)
        {
            animationEnd.Invoke();
        }
    }

    public void CLearUiEffect()
    {
        if (effectGo)
        {
            Singleton<SFXPlay>.Instance.StopSfx(effectGo);
            effectGo = null;
        }
    }

    /// <summary>
    /// Sets the fragment selection before the request, because ChangePlayerOrOpenPlayerWin reads
    /// selCurrentFragmentID.
    /// </summary>
    void ItemEvent(Reward reward)
    {
        winBiz.selCurrentFragmentID = reward.ItemId;
        winBiz.ChangePlayerOrOpenPlayerWin();
    }
}
