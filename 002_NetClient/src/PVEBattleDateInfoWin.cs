/*
 * Shows each player's damage after a PVE battle in up to ten fixed slots. When the window opens,
 * every slot is hidden first. The player list then comes from the WorldBossFightResBiz passed as
 * the window biz if there is one, or otherwise from the current dungeon stage's battle manager.
 * The highest single damage in the list is the reference value, and each player's bar is that
 * player's damage divided by it, so the top player's bar is full. Players after the tenth are not
 * drawn.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


using static HeroModule;

/// <summary>
///  战斗详情界面
/// </summary>
public class PVEBattleDateInfoWin : UIBaseWindow, IEscapeClickHandler
{
    #region GUIObject
    //返回按钮
    private Button Btn_close;
    //头像参考物体
    private GameObject Go_PlayerHero;
    //小头像
    GameObject[] Go_PlayerHeroSmall = new GameObject[10];
    #endregion

    //玩家数据
    ///All players in battle,including players from others except me
    List<PlayerBattleData> actorInfoList = new List<PlayerBattleData>();
    //所有玩家头像
    HeroPortraitCtrlSimple[] heroProtrait = new HeroPortraitCtrlSimple[10];
    //玩家等级条
    Slider[] Pgb_CurExp = new Slider[10];
    Text[] Txt_damage = new Text[10];
    //伤害值
    private int totalDamage;
    /// <summary>
    /// Set only when the window is opened with a WorldBossFightResBiz; null makes InitInfo read the
    /// dungeon battle data instead.
    /// </summary>
    private WorldBossFightResBiz biz;

    //初始化界面元素
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //获取界面所有组件

        Btn_close = UGUITool.GetChildControl<Button>(gameObject, "Go_DateInfo/Btn_close");
        Go_PlayerHero = transform.Find("Go_DateInfo/Go_ScrollRect/Go_PlayerHero").gameObject;

        // Slot roots are found at child paths Go_PlayerHero1 to Go_PlayerHero10. The portrait, bar
        // and damage arrays below are filled from the slot with the same index, so none of them
        // may be longer than this array.
        for (int i = 0; i < Go_PlayerHeroSmall.Length; i++)
        {
            Go_PlayerHeroSmall[i] = transform.Find(string.Format("Go_DateInfo/Go_ScrollRect/Go_PlayerHero/Go_PlayerHero{0}", i + 1)).gameObject;
            Go_PlayerHeroSmall[i].SetActive(true);
        }
        for (int i = 0; i < heroProtrait.Length; i++)
        {
            heroProtrait[i] = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(Go_PlayerHeroSmall[i], "Go_HeroProtrait");
        }
        for (int i = 0; i < Pgb_CurExp.Length; i++)
        {
            Pgb_CurExp[i] = UGUITool.GetChildControl<Slider>(Go_PlayerHeroSmall[i], "Pgb_CurExp");
        }
        for (int i = 0; i < Txt_damage.Length; i++)
        {
            Txt_damage[i] = UGUITool.GetChildControl<Text>(Go_PlayerHeroSmall[i], "Txt_damage");
        }
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        for (int i = 0; i < Go_PlayerHeroSmall.Length; i++)
        {
            // Every slot is hidden first so that slots used by an earlier open with more players
            // stay hidden; DrawHeroIcon shows again only the slots that receive data.
            Go_PlayerHeroSmall[i].SetActive(false);
        }
        //先获取巨龙挑战数据
        biz = this.windowBiz == null ? null : this.windowBiz as WorldBossFightResBiz;
        InitInfo();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_close.onClick.AddListener(OnBtn_close);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        //移除监听
        Btn_close.onClick.RemoveAllListeners();
        // Clearing the biz means the next open falls back to dungeon data unless a new
        // WorldBossFightResBiz is supplied.
        biz = null;
    }
    //返回按钮点击时
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            OnBtn_close();
            // Returning true marks the escape press as handled by this window; it returns false
            // while the window is not fully opened.
            return true;
        }
        return false;
    }

    private void OnBtn_close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
    }

    private void InitInfo()
    {
        // The list is cleared so that reopening the window does not append players to those of the
        // previous battle.
        actorInfoList.Clear();
        //没有巨龙挑战的话,就获取战斗数据
        if (biz == null)
        {
            actorInfoList.AddRange(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
        }
        else
        {
            actorInfoList.AddRange(biz.GetAllPlayerBattleData());
        }
        DateInfoShow(actorInfoList);
    }

    //将战斗数据展示在界面上
    void DateInfoShow(List<PlayerBattleData> _actorInfoList)
    {
        // totalDamage ends up as the largest single player's damage, not a sum. Example: damages
        // of 300, 1200 and 0 give 1200, and the bars become 0.25, 1 and 0.
        totalDamage = 0;
        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            if (_actorInfoList[i].Damage > totalDamage)
            {
                totalDamage = _actorInfoList[i].Damage;
            }
        }

        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            DrawHeroIcon(_actorInfoList[i], i);
        }
    }
    void DrawHeroIcon(PlayerBattleData _data, int _index)
    {
        // Only ten slots exist, so an eleventh player or later is skipped without any message.
        if (_index >= Go_PlayerHeroSmall.Length)
            return;

        BoHeroInfoStruct hero = BizHero.GetBoHeroData(_data.ActorId);

        Go_PlayerHeroSmall[_index].SetActive(true);
        Txt_damage[_index].text = _data.Damage.ToString();

        // This guards the division; a maximum of zero means every player dealt zero damage.
        if (_data.Damage == 0 || totalDamage == 0)
        {
            Pgb_CurExp[_index].value = 0;
        }
        else
        {
            Pgb_CurExp[_index].value = _data.Damage / (float)totalDamage;
        }

        // The portrait is keyed by actor id and shows the rank level read from the hero data for
        // that actor.
        heroProtrait[_index].SetContent(_data.ActorId, hero.rankLevel);
    }
}
