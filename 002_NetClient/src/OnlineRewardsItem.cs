/*
 * Shows one row of the online-time reward list, with its reward icons, its progress in minutes and
 * a claim button. The owning window calls Init with a RefActivityOnline record, and Init fills the
 * icon slots and picks either the claim button or the received marker. Update then reads the
 * accumulated online time from CharacterMgr each frame, caps it at the row's totalTime and redraws
 * the progress text only when that capped value changes. The claim handler compares the curTime
 * kept by Update with totalTime before asking ItemManager for the reward. The reply either
 * refreshes the window or closes it once every reward has been claimed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnlineRewardsItem : MonoBehaviour {

    private Text Txt_Info;
    private Text Txt_Time;
    private Button Btn_Reward;
    /// <summary>
    /// Three icon slots, bound in Awake to the children Go_Icon0, Go_Icon1 and Go_Icon2.
    /// </summary>
    private GameObject[] Go_IconArray = new GameObject[3];
    private GameObject Go_Received;
    private Image Img_Bg;

    void Awake()
    {
        Txt_Info = UGUITool.GetChildControl<Text>(gameObject, "Go_RewardInfo/Txt_Info");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_RewardInfo/Txt_Time");
        Btn_Reward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Btn_Reward/Img_Bg");

        for (int i = 0; i < Go_IconArray.Length; i++)
        {
            Go_IconArray[i] = transform.Find(string.Format("Go_IconLayoutGroup/Go_Icon{0}", i)).gameObject;
        }
        Go_Received = transform.Find("Go_Received").gameObject;
    }
    /// <summary>
    /// Stays null until Init runs, so Update does nothing for a row that has not been given a
    /// record.
    /// </summary>
    private RefActivityOnline refdata;
    /// <summary>
    /// oldTime is the last capped value Update drew. Because both fields start at 0, Update first
    /// writes the progress text once the capped time is not 0.
    /// </summary>
    private int oldTime = 0;
    private int curTime = 0;

    void Update()
    {
        if (refdata != null && !Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(refdata.id))
        {
            // The accumulated time is capped at the row's target and cast to int, e.g. 1500
            // seconds against a totalTime of 1200 gives 1200.
            curTime = (int)(Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime() > refdata.totalTime ? refdata.totalTime : Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime());
            if (oldTime != curTime)
            {
                // Integer division shows whole minutes, e.g. 1250 seconds of a 1800-second target
                // reads "20/30".
                Txt_Time.text = (curTime / 60).ToString() + "/" + (refdata.totalTime / 60).ToString();

                // Once the cap is reached, the button background switches to the same sprite Init
                // uses for a claimable row.
                if (curTime == refdata.totalTime)
                {
                    RefIcon.SetSprite(Img_Bg, "Btn_Operate_04");
                }
            }
            oldTime = curTime;
        }
    }
    public void Init(RefActivityOnline _refdata)
    {
        refdata = _refdata;
        // Resetting both values makes a reused row redraw its progress for the new record.
        oldTime = 0;
        curTime = 0;
        Txt_Info.text = string.Format(GameMessage.GetLang("AccumulateOnline"), refdata.totalTime / 60);

        // With a hero shard reward, slot 0 shows the shard for the player's hero and the other two
        // slots take itemId[0] and itemId[1]. Any further configured items are not shown.
        if (refdata.firstHeroShardNum > 0)
        {
            SetItemIcon(Go_IconArray[0], RefCardShard.GetItemIdFromHeroId(Singleton<CharacterMgr>.Instance.RoleHeroId), refdata.firstHeroShardNum);

            // The i + 1 bound keeps the shifted index inside the three slots. itemNum is read at
            // the same index as itemId, so it needs at least as many entries.
            for (int i = 0; i + 1 < Go_IconArray.Length; i++)
            {
                if (i < _refdata.itemId.Count)
                {
                    Go_IconArray[i + 1].SetActive(true);
                    SetItemIcon(Go_IconArray[i + 1], _refdata.itemId[i], _refdata.itemNum[i]);
                }
                else
                {
                    Go_IconArray[i + 1].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < Go_IconArray.Length; i++)
            {
                if (i < _refdata.itemId.Count)
                {
                    Go_IconArray[i].SetActive(true);
                    SetItemIcon(Go_IconArray[i], _refdata.itemId[i], _refdata.itemNum[i]);
                }
                else
                {
                    Go_IconArray[i].SetActive(false);
                }
            }
        }

        // refreshUi can call Init again on the same row, and clearing the listeners first stops
        // one click from adding a second reward request.
        Btn_Reward.onClick.RemoveAllListeners();

        if (Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(refdata.id))
        {
            Btn_Reward.gameObject.SetActive(false);
            Go_Received.SetActive(true);
            Txt_Time.text = (refdata.totalTime / 60).ToString() + "/" + (refdata.totalTime / 60).ToString();
        }
        else
        {
            Btn_Reward.gameObject.SetActive(true);
            Go_Received.SetActive(false);
            Btn_Reward.onClick.AddListener(onBtnRewardClick);

            // The test is strictly greater here, while Update switches the sprite when the time is
            // exactly equal.
            if (Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime() > refdata.totalTime)
            {
                RefIcon.SetSprite(Img_Bg, "Btn_Operate_04");
            }
            else
            {
                RefIcon.SetSprite(Img_Bg, "Btn_Operate_01");
            }
        }
    }
    /// <summary>
    /// Fills one icon slot. An item whose record has ItemID 0 returns before any visuals change, so
    /// the slot keeps what it showed before.
    /// </summary>
    void SetItemIcon(GameObject _go, int _itemId, int _num)
    {
        int itemId = _itemId;
        RefUniformItem refitem = RefUniformItem.GetRefdata(itemId);
        if (refitem.ItemID == 0)
        {
            return;
        }
        Image bg = UGUITool.GetChildControl<Image>(_go, "Img_BG");
        Image icon = UGUITool.GetChildControl<Image>(_go, "Img_Icon");
        Image frame = UGUITool.GetChildControl<Image>(_go, "Img_Frame");
        Text countText = UGUITool.GetChildControl<Text>(_go, "Txt_Num");
        ImageAction btn = UGUITool.AddMissingComponent<ImageAction>(_go);
        // Pressing the icon opens the tip for this item id, and releasing it closes the tip.
        btn.SetPressEvent(0, () => { GameMessage.OpenPressTips(itemId); }, () => { GameMessage.ClosePressTips(); });

        RefIcon.SetSprite(icon, refitem.Icon);
        RefIcon.SetSprite(bg, Constant.itemBgKeySet[refitem.Quality]);

        // Frame types other than Normal and Shard leave the frame sprite unchanged.
        switch ((ItemFrameType)refitem.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(frame, Constant.itemFrameKeySet[refitem.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(frame, Constant.itemShardFrameKeySet[refitem.Quality]);
                break;
        }

        // The count is shown only for stacks larger than 1.
        countText.gameObject.SetActive(_num > 1);
        countText.text = _num.ToString();
    }
    void onBtnRewardClick()
    {
        if (refdata == null) return;

        // curTime holds the last capped value from Update. A click before Update has run for this
        // record still sees 0 and gets the not-enough-time message.
        if (curTime < refdata.totalTime)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("OnlineLackTips"));
            return;
        }

        Singleton<ItemManager>.Instance.RequestOnlineRewards(refdata.id, GetOnlineRewardsCallBack);
    }
    void GetOnlineRewardsCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Btn_Reward.gameObject.SetActive(false);
            Go_Received.SetActive(true);

            // Record ids are taken as 1 to GetCount. If any reward is still unclaimed, the window
            // reorders its rows through refreshUi. If none is left, the window closes.
            for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
            {
                if (!Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(i))
                {
                    OnlineRewardsWin win = Singleton<UIWindowController>.Instance.GetWindow<OnlineRewardsWin>("OnlineRewardsWin");
                    if (win != null)
                    {
                        win.refreshUi();
                    }
                    return;
                }
            }
            Singleton<UIWindowController>.Instance.CloseWindow("OnlineRewardsWin", true);
        }
    }
}
