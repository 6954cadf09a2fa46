/*
 * One recycled row of the boss list in the boss invade info window. Init reads the boss and actor
 * tables for the given progress entry and fills the level, name, icon and state text. It also
 * subscribes to the parent's curBossId so the selection frame follows the selected boss, and
 * clicking the row asks the parent to select it. When the infinite scroll moves the row from one
 * end to the other, the row is reinitialised with the next or previous entry, or hidden when that
 * entry has BossId 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx;


public class Go_BossAttackInfoItem : BossAttackInfoInfiniteItem, IPointerClickHandler
{
    private Image Img_BossBg;       //boss背景图
    private Image Img_BossIcon;     //boss头像
    private Image Img_BossFrame;    //boss边框

    private Text Txt_Level;
    private Text Txt_Name;
    private Text Txt_Conquest;           //boss是否可挑战
    private Text Txt_UnlockCondition;
    private Text Txt_NotFound;

    private GameObject Go_Bg_Selected;   //背景选中框
    private GameObject Go_Unactivated;   //未开启状态

    private BossInvadeInfoWin parent;
    private BIProgress biData;
    private List<IDisposable> subscribe = new List<IDisposable>();

    protected override void Awake()
    {
        base.Awake();
        Img_BossBg = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossBg");
        Img_BossIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossIcon");
        Img_BossFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_BossIcon/Img_BossFrame");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Level");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInfo/Txt_Name");
        Txt_Conquest = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_Conquest");
        Txt_UnlockCondition = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_UnlockCondition");
        Txt_NotFound = UGUITool.GetChildControl<Text>(gameObject, "Go_BossStatus/Txt_NotFound");
        Go_Bg_Selected = transform.Find("Go_Bg_Selected").gameObject;
        Go_Unactivated = transform.Find("Go_Unactivated").gameObject;
    }

    private void OnDisable()
    {
        // Dropping the subscriptions here stops a hidden row from reacting to selection changes.
        // Init subscribes again.
        UGUITool.DisposeSubscribeList(subscribe);
    }

    public void Init(BIProgress _data, BossInvadeInfoWin _parent)
    {
        parent = _parent;
        biData = _data;
        RefbossRaid bossRaidRef = RefbossRaid.GetRefData(_data.BossId, _data.BossLevel);
        RefActor actorRef = RefActor.GetRefData(bossRaidRef.actorId);
        // A boss level of 0 hides the level label instead of showing a zero.
        if (_data.BossLevel == 0)
        {
            Txt_Level.gameObject.SetActive(false);
        }
        else
        {
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _data.BossLevel);
        }
        Txt_Name.text = GameMessage.GetLang(actorRef.Name);
        // Set directly here as well as by the subscription below, so the frame is right even
        // before curBossId next changes.
        Go_Bg_Selected.SetActive(_parent.curBossId.Value == _data.BossId);
        RefIcon.SetSprite(Img_BossIcon, actorRef.HeadIcon);
        // Background and frame always use the quality 1 art, whatever the boss.
        RefIcon.SetSprite(Img_BossBg, string.Format("equipQualityBG_{0}", 1));
        RefIcon.SetSprite(Img_BossFrame, string.Format("equipQualityFrame_{0}", 1));

        if (biData.Available)
        {
            Txt_Level.color = Constant.CatColorWhite;
            Txt_Name.color = Constant.CatColorWhite;
            Go_Unactivated.SetActive(false);
            BossInvadeModel biInterface = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            BIData ownBIData = biInterface.ownBIData;
            // A BossId above 0 in ownBIData means the player has a boss of their own. Only the row
            // matching it gets the green state 1 text; every other row gets state 3.
            if (ownBIData.BossId > 0)
            {
                if (biInterface.ownBIData.BossId == _data.BossId)
                {
                    Txt_Conquest.color = Constant.CatColorGreen;
                    Txt_Conquest.text = GameMessage.GetLang("BossInvadeBossState_1");
                }
                else
                {
                    Txt_Conquest.color = Constant.CatColorWhite;
                    Txt_Conquest.text = GameMessage.GetLang("BossInvadeBossState_3");
                }
            }
            else
            {
                Txt_Conquest.color = Constant.CatColorWhite;
                Txt_Conquest.text = GameMessage.GetLang("BossInvadeBossState_3");
            }
        }
        else
        {
            Go_Unactivated.SetActive(true);
            Txt_Level.color = Color.gray;
            Txt_Name.color = Color.gray;
            Txt_Conquest.color = Color.gray;
            // Locked bosses are grayed, and the state 4 text names the challenge given by the boss
            // table's condition.
            Txt_Conquest.text = string.Format(GameMessage.GetLang("BossInvadeBossState_4"), GameMessage.GetLang(RefChallenge.GetRefdata(bossRaidRef.condition).name));
        }

        // Clears the previous boss's subscription first. A recycled row is initialised many times
        // and would otherwise react once for every past Init.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(_parent.curBossId.Subscribe(x =>
        {
            OnCurBossIdChange(x);
        }));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // This only asks the parent; the frame itself changes when curBossId reports the new id.
        parent.ChangeSelectedBoss(biData);
    }

    private void OnCurBossIdChange(int _id)
    {
        Go_Bg_Selected.SetActive(_id == biData.BossId);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // An entry with BossId 0 means this slot has no data, so the row is hidden instead of
        // reinitialised.
        BIProgress nextData = bossInvadeInfoScrollView.GetNextItem();
        if (nextData.BossId == 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(nextData, parent);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        BIProgress nextData = bossInvadeInfoScrollView.GetLastItem();
        if (nextData.BossId == 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(nextData, parent);
        }
    }
}
