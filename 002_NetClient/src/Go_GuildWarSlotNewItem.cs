/*
 * Shows one member slot in the guild war slot window. A slot is empty when player_id is 0;
 * otherwise it shows the member's name, power, captain portrait and second and third heroes. Awake
 * caches the child controls, wires up the three buttons and registers for the GuildFightTeamChange
 * message. InitInfo stores the biz and slot and sets which views and buttons the local player
 * sees. TeamInfo redraws the heroes both from InitInfo and from that message, but only when the
 * message carries this slot's player_id. The captain portrait is a prefab instance that is loaded
 * only when the captain hero changes. OnDestroy unregisters everything and destroys that instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Go_GuildWarSlotNewItem : MonoBehaviour
{
    private GameObject goNoPlayer;                                          //会员list的无会员
    private GameObject goPlayerInfo;                                        //会员list的有会员的信息
    private Image      imgMySelf;                                           //mySelf标记
    private Text txtName;                                                   //会员名字
    private Text txtPower;                                                  //会员的战斗力
    private Button btnKick;                                                 //踢出该会员
    private Button btnQuit;                                                 //退出
    private Button btnClick;
    private Image imgStarLevel;                                             //星级
    private Text txtlevel;                                                  //等级
    private GuildCompetitionCandidateBiz biz;                               //工会战三排系统
    private GuildSlotInfo slotInfo;                                         //三排阵型信息
    /// <summary>
    /// Hero id of the captain whose portrait prefab is currently loaded; it starts at 0, so the
    /// first captain with a nonzero id always loads.
    /// </summary>
    private int captain;                                                    //队长
    private HeroPortraitCtrl heroHead02;
    private HeroPortraitCtrl heroHead03;
    private Transform LoadingParent;
    /// <summary>
    /// The instantiated captain portrait owned by this slot, destroyed by Dispose.
    /// </summary>
    private GameObject loadingCharacter;

    void Awake()
    {
        goNoPlayer = transform.Find("Go_NoPlayer").gameObject;
        goPlayerInfo = transform.Find("Go_PlayerInfo").gameObject;
        
        imgMySelf = UGUITool.GetChildControl<Image>(gameObject, "Img_MySelf");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Name");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Go_Power/Txt_Power");
        btnKick = UGUITool.GetChildControl<Button>(gameObject, "Btn_Kick");
        btnQuit = UGUITool.GetChildControl<Button>(gameObject, "Btn_Quit");
        btnClick = UGUITool.GetChildControl<Button>(gameObject, "Btn_Click");
        heroHead02 = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_PlayerInfo/Go_Hero/HeroHeadPortraitCtrl_2");
        heroHead03 = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_PlayerInfo/Go_Hero/HeroHeadPortraitCtrl_3");
        LoadingParent = transform.Find("Go_PlayerInfo/Go_Hero/Go_Hero_1");
        imgStarLevel = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerInfo/Go_Hero/Img_StarLevel");
        txtlevel = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Go_Hero/Go_Level/Txt_Num");
        btnKick.onClick.AddListener(BtnKickOnClick);
        btnQuit.onClick.AddListener(BtnQuitOnClick);
        btnClick.onClick.AddListener(BtnClickOnClick);
        // Unregistering before registering keeps a single subscription for this handler.
        WinMsg.UnregisterMsg(WinMsgType.GuildFightTeamChange, GuildFightTeamChange);
        WinMsg.RegisterMsg(WinMsgType.GuildFightTeamChange, GuildFightTeamChange);
    }

    void OnDestroy()
    {
        btnKick.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
        btnClick.onClick.RemoveAllListeners();
        // The message subscription is removed so that later team changes no longer reach the
        // destroyed slot.
        WinMsg.UnregisterMsg(WinMsgType.GuildFightTeamChange, GuildFightTeamChange);
        Dispose();
    }

    /// <summary>
    /// Destroys the loaded captain portrait and clears the reference, so calling this again does
    /// nothing.
    /// </summary>
    public void Dispose()
    {
        if(loadingCharacter != null)
        {
            loadingCharacter.Destroy();
            loadingCharacter = null;
        }
    }

    void GuildFightTeamChange(params System.Object[] _objs)
    {
        // Only the first argument is read. The comparison uses slotInfo, so InitInfo must already
        // have run for this slot.
        if(_objs.Length >= 1 )
        {
            GuildSlotInfo _slotInfo = _objs[0] as GuildSlotInfo;
            if (_slotInfo.player_id == slotInfo.player_id)
            {
                TeamInfo(_slotInfo);
            }
        }
    }

    private void TeamInfo(GuildSlotInfo _slotInfo)
    {
        // Entry 0 is the captain and entries 1 and 2 fill the other portraits; a missing entry
        // clears its portrait with all-zero content.
        if (_slotInfo.info.Count >= 2)
        {
            // Stars are stored multiplied by ten, so a star value of 30 displays as 3.
            heroHead02.SetContent(_slotInfo.info[1].hero_id, _slotInfo.info[1].rank, _slotInfo.info[1].level, _slotInfo.info[1].star / 10);
        }
        else
        {
            heroHead02.SetContent(0, 0, 0, 0);
        }
        if (_slotInfo.info.Count >= 3)
        {
            heroHead03.SetContent(_slotInfo.info[2].hero_id, _slotInfo.info[2].rank, _slotInfo.info[2].level, _slotInfo.info[2].star / 10);
        }
        else
        {
            heroHead03.SetContent(0,0,0,0);
        }
        // The prefab is reloaded only when the captain hero id differs from the one already shown.
        // An empty info list leaves the current captain portrait untouched.
        if (_slotInfo.info.Count >= 1 && _slotInfo.info[0].hero_id != captain)
        {
            Dispose();
            captain = _slotInfo.info[0].hero_id;
            // The star key index is star/10 minus 1, so a star value of 30 selects index 2.
            RefIcon.SetSprite(imgStarLevel, Constant.HeroStarKeySet[_slotInfo.info[0].star / 10 - 1]);
            txtlevel.text =_slotInfo.info[0].level.ToString();
            // The prefab name is HeroPortrait_ followed by the hero id, for example
            // HeroPortrait_1001.
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(StringUtil.StringBuild("HeroPortrait_", _slotInfo.info[0].hero_id), false, true);
            if (prefab != null)
            {
                loadingCharacter = Instantiate(prefab);
                // The instance is reset under the captain container with zero offset, no rotation
                // and unit scale. Moving it to the first sibling makes UI draw it beneath that
                // container's other children.
                loadingCharacter.transform.SetParentEx(LoadingParent, Vector3.zero, Quaternion.identity, Vector3.one);
                loadingCharacter.SetActive(true);
                loadingCharacter.transform.SetAsFirstSibling();
            }
        }
    }

    public void InitInfo(GuildCompetitionCandidateBiz _biz, GuildSlotInfo _slotInfo)
    {
        biz = _biz;
        slotInfo = _slotInfo;
        // A player_id of 0 marks an empty slot, and only one of the two views is active at a time.
        goPlayerInfo.SetActive(_slotInfo.player_id != 0);
        goNoPlayer.SetActive(_slotInfo.player_id == 0);
        // Kick is offered only on an occupied slot, only to the guild president, and never on the
        // president's own slot.
        btnKick.gameObject.SetActive(_slotInfo.player_id != 0 && _biz.IsGuildPresident() && !(_slotInfo.player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value));
        imgMySelf.gameObject.SetActive(_slotInfo.player_id != 0 && _slotInfo.player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value);
        // Quit and the team edit button appear only on the local player's own slot.
        btnQuit.gameObject.SetActive(_slotInfo.player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value);
        btnClick.gameObject.SetActive(_slotInfo.player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value);

        if (_slotInfo.player_id != 0)
        {
            txtName.text = _slotInfo._name;
            txtPower.text = _slotInfo.fightPower.ToString();
        }
        TeamInfo(_slotInfo);
    }

    //踢出该队员
    private void BtnKickOnClick()
    {
        if (biz != null)
        {
            // Kick asks to exit the slot's player, while Quit asks to exit the local player; the
            // shared callback takes no action on the result.
            biz.QueryGuildFightPrepareExit(slotInfo.player_id, QueryGuildFightPrepareExitCallBack);
        }
    }

    private void QueryGuildFightPrepareExitCallBack(bool _isOk)
    {
        if (_isOk)
        {

        }
    }

    //退出
    private void BtnQuitOnClick()
    {
        if (biz != null)
        {
            biz.QueryGuildFightPrepareExit(Singleton<CharacterMgr>.Instance.PlayerId.Value, QueryGuildFightPrepareExitCallBack);
        }
    }

    private void BtnClickOnClick()
    {
        if (biz != null)
        {
            // This opens team editing for the GuildWar5V5 attacker team and passes a callback that
            // closes the slot window.
            TeamEditBiz wBiz = new TeamEditBiz(true, EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker, TeamEditType.GuildWar5V5, 0);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", wBiz, _win =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow("GuildWarSlotNewWin", true);
            });
        }
    }

}
