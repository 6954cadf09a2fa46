/*
 * Fills one room entry in a boss-challenge room list and lets the player join that room.
 * DisplayRoom stores the room data and the hall biz, then sets the level text, an optional power
 * requirement, an optional reward icon and the player heads. The join button goes through the hall
 * biz, and on success a new BossChallengeRoomBiz is created and handed to the room window. Dispose
 * clears the button listener and both references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BossChallengeRoomBreifBehavior : MonoBehaviour
{
    //--------------------- 组件定义区 -------------------------
    [SerializeField]
    private Text m_Level;

    // 战力需求容器
    [SerializeField]
    private GameObject m_PowerContainer;
    // 战力需求
    [SerializeField]
    private Text m_Power;

    // 奖励icon
    [SerializeField]
    private ItemSlotCtrl m_Reward;
    // 加入房间
    [SerializeField]
    private Button m_Jion;

    // 队伍玩家头像
    [SerializeField]
    private BossChallengeRoomBreifPlayerHead[] m_PlayerHeads;

    //-------------------- 数据定义区 -------------------------
    private BossChallengeRoom room;
    private BossChallengeHallBiz biz;
    //-------------------- 属性定义区 -------------------------
    public Text txtLevel { get { return m_Level; } }
    public GameObject powerContainer { get { return m_PowerContainer; } }
    public Text txtPower { get { return m_Power; } }
    public ItemSlotCtrl reward { get { return m_Reward; } }
    public Button btnJion { get { return m_Jion; } }
    public BossChallengeRoomBreifPlayerHead[] playerHeads { get { return m_PlayerHeads; } }

    //-------------------- 公开方法区 -------------------------
    public void DisplayRoom(BossChallengeRoom _room, BossChallengeHallBiz _biz)
    { 
        room = _room;
        biz = _biz;
        // Any exception while filling the entry is logged and swallowed, so a bad room can leave
        // the entry partly filled without stopping the caller.
        try
        {
            this.gameObject.SetActive(true);

            //-------------- 房间和BOSS等级 -------------------
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), room.bossLevel);
            //-------------- 战力需求 -------------------
            powerContainer.SetActive(room.powerRequire > 0);
            if (room.powerRequire > 0)
            {
                int myPower = Singleton<CharacterMgr>.Instance.CombatPower.Value;
                txtPower.text = room.powerRequire.ToString();
                // Shown in red when the player's own combat power is below the requirement, for
                // example 8000 against 10000; otherwise shown in the power colour.
                txtPower.color = myPower < room.powerRequire ? Constant.CatColorRed : Constant.CatColorPower;
            }

            //-------------- 装备掉落表Id -------------------
            reward.gameObject.SetActive(room.rewardId > 0);
            if (room.rewardId > 0)
            {
                // The room's reward id names a bounty entry, whose own rewardId names the reward
                // entry. The icon shows that reward's first item with its minimum count.
                RefBossRaidBounty bountyRef = RefBossRaidBounty.GetRefData(room.rewardId);
                RefReward rewardRef = RefReward.GetRefData(bountyRef.rewardId);
                reward.Init(rewardRef.ItemList[0], rewardRef.ItemCountMinList[0]).ShowCountAlways(true).ShowToolTip(false);
            }

            //-------------- 设定房间中的玩家 -------------------
            for (int i = 0; i < playerHeads.Length; ++i)
            {
                BossChallengeRoomBreifPlayerHead head = playerHeads[i];
                head.gameObject.SetActive(true);
                // Heads beyond the number of players are shown as empty. For example, two players
                // and three heads give two filled heads and one empty head.
                if ( i < room.players.Count)
                {
                    BossChallengeRoomPlayer player = room.players[i];
                    head.DisplayPlayerInfo(player.icon, player.level);
                }
                else
                {
                    head.DisplayEmpty();
                }
            }

            // 申请加入
            btnJion.onClick.RemoveAllListeners();
            btnJion.onClick.AddListener(JionRoom);
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }


    // 释放简介项
    public void Dispose()
    { 
        btnJion.onClick.RemoveAllListeners();
        room = null;
        biz = null;
    }

    //----------------- 事件回调区 ----------------
    private void JionRoom()
    {
        biz.RequestJoinRoom(room.createrId, JionRoomCallBack);
    }
    private void JionRoomCallBack(bool _ok)
    { 
        if (_ok)
        {
            // Created only after a successful join. Its constructor reads the leader flag and own
            // slot from the model at that moment.
            BossChallengeRoomBiz roomBiz = new BossChallengeRoomBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", roomBiz, (UIBaseWindow _win) => {
                // Runs once the room window has opened and closes every other window.
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
            });
        }
    }
}
