/*
 * Shows each hero's damage for both sides after a battle, using six fixed slots per side. InitInfo
 * takes one of two paths. In a Duelist dungeon it reads names and damage lists from the window's
 * DuelistBattleResBiz. Otherwise it pulls attacker and defender lists and a shared maximum from
 * the persistent async-battle interfaces and fills slots through DateInfoShow. Every slot is
 * hidden in OnAfterOpen before InitInfo runs, so only slots that receive data become visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleDateInfoWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    ///英雄个数 
    /// </summary>
    private const int herocount = 6;
    private Button btnclose;

    /// <summary>
    /// Filled in order in OnInitGUI, index 0 holding Go_PlayerHero1; both lists are indexed up to
    /// herocount in OnAfterOpen.
    /// </summary>
    private List<GameObject> mPlayerHeroList = new List<GameObject>(herocount);

    private List<GameObject> enemyPlayerHeroList = new List<GameObject>(herocount);

    private GameObject goPlayerHero;
    private GameObject goOpponentHero;

    private Text txtPlayerName;
    private Text txtEnemyName;

    IAyncArenaTeam iAyncArenaTeam;
    IAsyncBattleResultData iAsyncBattleResultData;
    private List<PlayerBattleData> actorInfoList = new List<PlayerBattleData>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnclose = UGUITool.GetChildControl<Button>(gameObject, "Go_DateInfo/Btn_close");
        goPlayerHero = transform.Find("Go_DateInfo/Go_DataInfoList/Go_PlayerScrollRect/Go_PlayerHero").gameObject;
        goOpponentHero = transform.Find("Go_DateInfo/Go_DataInfoList/Go_EnemyScrollRect/Go_EnemyHero").gameObject;

        // Both sides' containers use the same child names, Go_PlayerHero1 to Go_PlayerHero6; if a
        // child is missing, Find returns null and the .gameObject access throws.
        for (int i = 0; i < herocount; i++)
        {
            var go = goPlayerHero.transform.Find(string.Format("Go_PlayerHero{0}", i + 1)).gameObject;
            mPlayerHeroList.Add(go);
            var opponentHeroGo = goOpponentHero.transform.Find(string.Format("Go_PlayerHero{0}", i + 1)).gameObject;
            enemyPlayerHeroList.Add(opponentHeroGo);
        }
        txtPlayerName = UGUITool.GetChildControl<Text>(gameObject, "Go_DateInfo/Txt_PlayerName");
        txtEnemyName = UGUITool.GetChildControl<Text>(gameObject, "Go_DateInfo/Txt_EnemyName");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnclose.onClick.AddListener(OnBtn_close);
        // Hiding all slots first keeps entries from a previous opening from staying visible when
        // this battle has fewer heroes.
        for (int i = 0; i < herocount; i++)
        {
            mPlayerHeroList[i].SetActive(false);
            enemyPlayerHeroList[i].SetActive(false);
        }

        InitInfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnclose.onClick.RemoveAllListeners();

    }

    //ESC退出
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Escape closes the window by its full type name, the same way the close button does.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
            return true;
        }
        return false;
    }

    #region 事件相关


    void OnBtn_close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
    }

    #endregion

    void InitInfo()
    {
        // Duelist results come from the window's biz object instead of the persistent interfaces
        // used below; the early return keeps the two paths separate.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
        {
            DuelistBattleResBiz _data = windowBiz as DuelistBattleResBiz;
            txtPlayerName.text = _data.MyName;
            txtEnemyName.text = _data.EnemyName;
            // Each side's total is the sum of its heroes' damage, with each value truncated to int
            // before adding: 1200.7 and 800.2 give 1200 + 800 = 2000. Each slot gets its own
            // side's total alongside the hero's damage.
            int myHerosHurt = 0;
            int enemyHerosHurt = 0;
            for (int i = 0; i < _data.MyHerosDemageData.Count; i++)
            {
                myHerosHurt += (int)_data.MyHerosDemageData[i]._hurt;
            }
            for (int i = 0; i < _data.EnemyHerosDemageData.Count; i++)
            {
                enemyHerosHurt += (int)_data.EnemyHerosDemageData[i]._hurt;
            }
            // The shown count is the smaller of the data count and the slot count: 8 entries fill
            // 6 slots, while 4 entries fill 4 and leave 2 hidden. The totals above still include
            // entries beyond the sixth.
            int _count = _data.MyHerosDemageData.Count < mPlayerHeroList.Count ? _data.MyHerosDemageData.Count : mPlayerHeroList.Count;
            for (int i = 0; i < _count; i++)
            {
                mPlayerHeroList[i].SetActive(true);
                mPlayerHeroList[i].GetComponent<ExportInfo>().InitInfo((int)_data.MyHerosDemageData[i]._hurt, _data.MyHerosDemageData[i]._hero_id, myHerosHurt);
            }
            _count = _data.EnemyHerosDemageData.Count < enemyPlayerHeroList.Count ? _data.EnemyHerosDemageData.Count : enemyPlayerHeroList.Count;
            for (int i = 0; i < _count; i++)
            {
                enemyPlayerHeroList[i].SetActive(true);
                enemyPlayerHeroList[i].GetComponent<ExportInfo>().InitInfo((int)_data.EnemyHerosDemageData[i]._hurt, _data.EnemyHerosDemageData[i]._hero_id, enemyHerosHurt);
            }

            return;
        }
        iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
        iAyncArenaTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>();
        List<AsyPlayInfo> infoList1 = iAyncArenaTeam.GetPvpActorInfo(EFighterType.Attacker);
        List<AsyPlayInfo> infoList2 = iAyncArenaTeam.GetPvpActorInfo(EFighterType.Defencer);
        // Unlike the Duelist path, both sides here get the same figure from GetTeamAllInfo as the
        // third argument to InitInfo.
        int _MaxHurt = iAsyncBattleResultData.GetTeamAllInfo(infoList1, infoList2);
        txtPlayerName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;
        DateInfoShow(EFighterType.Attacker, mPlayerHeroList, infoList1, _MaxHurt);
        DateInfoShow(EFighterType.Defencer, enemyPlayerHeroList, infoList2, _MaxHurt);


        var bizMain = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        // The player name comes from the local team; the opponent name comes from the challenger
        // team info.
        txtEnemyName.text = bizMain.GetChallengerTeaminfo().OpponentName;

    }


    void DateInfoShow(EFighterType _teamtype, List<GameObject> _playerHeroList, List<AsyPlayInfo> _team, int _MaxHurt)
    {
        // Slot i shows team member i, with damage looked up by the member's instance id and the
        // hero shown by its reference data id.
        for (int i = 0; i < _team.Count; i++)
        {
            _playerHeroList[i].SetActive(true);
            var data = iAsyncBattleResultData.GetExport(_team[i].InstId);
            _playerHeroList[i].GetComponent<ExportInfo>().InitInfo(data.Damage, _team[i].actorinfo.Refdata.Id, _MaxHurt);
        }
    }

    void SyncPvPDrawHeroInfo(GameObject _go, PlayerBattleData _data, int _totalDamage)
    {
        _go.SetActive(true);
        _go.GetComponent<ExportInfo>().InitInfo(_data.Damage, _data.ActorId, _totalDamage);
    }
}
