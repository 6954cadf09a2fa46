/*
 * Displays one star-reward tier in a recycled row. Setting index looks up the tier's
 * StarRewardInfo through the owning TowerStarRewardScrollRect's TowerBiz and refreshes the star
 * count, up to three reward slots and the claim state. The scroll rect's GetNext and GetLast
 * supply index when the row is recycled. Clicking claim first checks backpack capacity, then asks
 * the biz to claim the tier, and redraws the same index on success. Start subscribes to the biz's
 * OnReconnected only if the biz is already set, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 层数挑战成绩界面星级奖励的滚动单项
/// </summary>
public class TowerStarRewardInfiniteItem : InfiniteItem {

    private ITowerModel dataModel
    {
        // The model is fetched lazily on first use and cached in m_DataModel.
        get { return m_DataModel ?? (m_DataModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>()); }
    }
    ITowerModel m_DataModel;

    Text txtStarNum;
    ItemSlotCtrl[] rewardSet;
    Button btnAward;
    Text txtHasGain;

    int M_Index;

    public int index
    {
        get { return M_Index; }
        // Every assignment redraws the row, even when the value is unchanged.
        set
        {
            M_Index = value;

            OnStarIndexChange(M_Index);
        }
    }

    StarRewardInfo starRewardInfo;

    private TowerStarRewardScrollRect starRewardScrollRect
    {
        get { return scrollRect as TowerStarRewardScrollRect; }
    }

    private void OnStarIndexChange(int _index)
    {
        StarRewardInfo _info = starRewardScrollRect.Biz.GetRewardInfoByIndex(_index);
        // A null info leaves the row showing whatever it displayed before.
        if (_info != null)
        {
            starRewardInfo = _info;
            txtStarNum.text = _info.starNum.ToString();
            for (int i = 0; i < rewardSet.Length; ++i)
            {
                // reward and quanlity are read at the same position, so both must be at least as
                // long as the number of slots shown.
                if (i < _info.refTowerStarReward.reward.Count)
                {
                    rewardSet[i].gameObject.SetActive(true);
                    rewardSet[i].Init(_info.refTowerStarReward.reward[i], _info.refTowerStarReward.quanlity[i]);
                }else
                {
                    rewardSet[i].gameObject.SetActive(false);
                }
            }
            // A reached tier (starNum at or below TotalStars) shows the claim button while
            // unclaimed and the received text once claimed, in white. An unreached tier hides both
            // and turns red. With TotalStars 12, tier 9 is reached and tier 15 shows red.
            if (_info.starNum<=dataModel.TotalStars)
            {
                btnAward.gameObject.SetActive(!_info.gained);
                txtHasGain.gameObject.SetActive(_info.gained);
                txtStarNum.color = Constant.CatColorWhite;
            }
            else
            {
                btnAward.gameObject.SetActive(false);
                txtHasGain.gameObject.SetActive(false);
                txtStarNum.color = Constant.CatColorRed;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        txtStarNum = UGUITool.GetChildControl<Text>(gameObject, "Go_StarNum/Txt_Num");
        txtHasGain = UGUITool.GetChildControl<Text>(gameObject, "Txt_HasReceived");
        btnAward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Receive");
        btnAward.onClick.AddListener(OnGainStarReward);
        
        rewardSet = new ItemSlotCtrl[3];
        for (int i = 0; i < rewardSet.Length; ++i)
        {
            rewardSet[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, StringUtil.StringBuild("Go_RewardList/Go_Reward",i));
        }
    }

    protected override void Start()
    {
        base.Start();
        if (starRewardScrollRect.Biz != null)
        {
            starRewardScrollRect.Biz.OnReconnected += Reconnected;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (starRewardScrollRect.Biz != null)
        {
            starRewardScrollRect.Biz.OnReconnected -= Reconnected;
        }
    }
    private void Reconnected()
    {
    }

    private void OnGainStarReward()
    {
        // A full backpack blocks the claim with a tip and sends no request.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200.0f, 1.0f);
            return;
        }

        // Skips the request when no tier is bound yet or the tier is already marked gained.
        if (starRewardInfo != null && !starRewardInfo.gained)
        {
            if (starRewardScrollRect.Biz != null)
            {
                starRewardScrollRect.Biz.TowerQueryGainStarReward((ushort)starRewardInfo.starNum, GainStarRewardCallBack);
            }
        }
    }

    private void GainStarRewardCallBack(bool _ok)
    {
	    if (_ok)
	    {
              // On success the row redraws from the biz's info for its current index, so the
              // button and received text show whatever the biz now holds.
              OnStarIndexChange(M_Index);
	    }else
	    {
              GameMessage.TipsMessage(GameMessage.GetLang("GetRewardFailed"), 200.0f, 1.0f);
	    }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        index = starRewardScrollRect.GetNext();
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        index = starRewardScrollRect.GetLast();
    }
}
