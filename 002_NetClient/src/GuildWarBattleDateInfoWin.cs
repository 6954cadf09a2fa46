/*
 * Shows a finished guild battle's stats, with both team names and up to five player rows per side
 * taken from GuildWarBattleDateInfoBiz. Rows with no matching player are hidden. A best marker
 * appears only on the first row of the winning side. The close button and Escape both close the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using NetClient;
using UnityEngine.EventSystems;

public class GuildWarBattleDateInfoWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Five fixed row slots per side, bound by index in OnInitGUI; players beyond the fifth in a
    /// list are not shown.
    /// </summary>
    private GameObject[] goMyHeroArray = new GameObject[5];
    private GameObject[] goEnemyHeroArray = new GameObject[5];
    private Text txtMyTeamName;
    private Text txtEnemyTeamName;
    private Button btnClose;
    private GuildWarBattleDateInfoBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtMyTeamName= UGUITool.GetChildControl<Text>(gameObject, "Go_DateInfo/Go_GuildInfoOur/Txt_Static");
        txtEnemyTeamName = UGUITool.GetChildControl<Text>(gameObject, "Go_DateInfo/Go_GuildInfoEnemy/Txt_Static");
        for (int i = 0; i < goMyHeroArray.Length; i++)
        {
            // The prefab must contain Go_PlayerHero0 to Go_PlayerHero4 under both scroll areas,
            // because the result of FindChild is dereferenced directly.
            goMyHeroArray[i] = transform.FindChild(string.Format("Go_DateInfo/Go_DataInfoList/Go_PlayerScrollRect/Go_PlayerHero/Go_PlayerHero{0}", i)).gameObject;
            goEnemyHeroArray[i] = transform.FindChild(string.Format("Go_DateInfo/Go_DataInfoList/Go_EnemyScrollRect/Go_EnemyHero/Go_PlayerHero{0}", i)).gameObject;
        }
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_DateInfo/Btn_close");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
       
        base.AddSubscribe();

         biz = windowBiz as GuildWarBattleDateInfoBiz;
         // If the window was opened with another business type, nothing is filled and the labels
         // and rows keep their prefab state.
         if (biz != null)
         {
             txtMyTeamName.text = biz.myTeamName;
             txtEnemyTeamName.text = biz.enemyTeamName;
             for (int i = 0; i < goMyHeroArray.Length; i++)
             {
                 if (i < biz.myTeamDataList.Count)
                 {
                     goMyHeroArray[i].SetActive(true);
                     // The best marker goes to row 0 of the local side only when isMyTeamWin is
                     // true; the lists are pre-sorted, so this is the winning side's top killer.
                     SetHeroInfo(goMyHeroArray[i], biz.myTeamDataList[i]._player_name, biz.myTeamDataList[i]._num_kills, biz.myTeamDataList[i]._num_killed,i==0&& biz.isMyTeamWin==true);
                 }
                 else
                 {
                     goMyHeroArray[i].SetActive(false);
                 }
             }
             for (int i = 0; i < goEnemyHeroArray.Length; i++)
             {
                 if (i < biz.enemyTeamDataList.Count)
                 {
                     goEnemyHeroArray[i].SetActive(true);
                     // This mirrors the local side: when the local team lost, enemy row 0 gets the
                     // marker and no local row does.
                     SetHeroInfo(goEnemyHeroArray[i], biz.enemyTeamDataList[i]._player_name, biz.enemyTeamDataList[i]._num_kills, biz.enemyTeamDataList[i]._num_killed , i == 0 && biz.isMyTeamWin == false);
                 }
                 else
                 {
                     goEnemyHeroArray[i].SetActive(false);
                 }
             }

         }
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(OnBtnClose);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildWarBattleDateInfoWin");
            return true;
        }
        return false;
    }
    private void OnBtnClose()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarBattleDateInfoWin");
    }

    /// <summary>
    /// Looks up the child controls on every call instead of caching them; each row must have
    /// Txt_Name, Txt_Kill, Txt_Death and Img_Best children.
    /// </summary>
    private void SetHeroInfo(GameObject _go,string _heroName,int _killNum,int _deathNum,bool _isBest)
    {
        Text txt_heroName = UGUITool.GetChildControl<Text>(_go, "Txt_Name");
        Text txt_kill = UGUITool.GetChildControl<Text>(_go, "Txt_Kill");
        Text txt_Death = UGUITool.GetChildControl<Text>(_go, "Txt_Death");
        Image img_Best=UGUITool.GetChildControl<Image>(_go,"Img_Best");
        txt_heroName.text = _heroName;
        txt_kill.text = _killNum.ToString();
        txt_Death.text = _deathNum.ToString();
        img_Best.gameObject.SetActive(_isBest);
    }
}
