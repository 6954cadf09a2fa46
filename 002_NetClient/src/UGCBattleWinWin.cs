/*
 * Builds the end-of-battle screen for map stages each time it opens. It shows team experience
 * progress and team level from CharacterMgr. It then turns the attacker team of the UGC dungeon
 * into HeroInfo1 records and lays out one settlement icon per hero. The quit button sends the
 * QuitStage message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NetClient;
using static HeroModule;

/// <summary>
/// 地图副本战斗结束画面
/// </summary>
public class UGCBattleWinWin : UIBaseWindow
{
    public Button btnQuit;          //退出战斗按钮
    private Slider Pgb_Shards;      //地图经验进度条
    private Text Txt_TeamLv;        //阵容等级
    private Image Img_Star1;        //星星
    private Image Img_Star2;        //星星
    private Image Img_Star3;        //星星
    private GameObject GroupBox_Hero;   //角色_预制件节点

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Pgb_Shards = UGUITool.GetChildControl<Slider>(gameObject, "Go_Info/Img_Info/Pgb_Shards");
        Txt_TeamLv = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Img_Info/Txt_TeamLv");

        Img_Star1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star1/Img_Star1");
        Img_Star2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star2/Img_Star2");
        Img_Star3 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Vic/Img_Star3/Img_Star3");

        GroupBox_Hero = transform.Find("Go_Info/GroupBox_Hero").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        btnQuit.onClick.AddListener(OnButtonQuitClicked);
        // The screen is filled once per open from current manager state and is not refreshed while
        // it stays open.
        RefreshUI();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnQuit.onClick.RemoveAllListeners();
    }

    private void OnButtonQuitClicked()
    {
        MsgSender.SendMsg(SendType.QuitStage);
    }

    /// <summary>
    /// 刷新界面得数据
    /// </summary>
    private void RefreshUI()
    {
        //地图经验条
        Pgb_Shards.value = (float)Singleton<CharacterMgr>.Instance.Exp.Value / (float)RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).PlayerExp;
        //重设阵容等级
        Txt_TeamLv.text = string.Format("LV{0}", Singleton<CharacterMgr>.Instance.TeamLevel.Value.ToString());
        //阵容预制体
        BattleTeamBiz TeamData = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        // The team's hero ids are used to look up each hero's exp and level, which are narrowed by
        // casts to ushort, uint and byte to fit the HeroInfo1 fields.
        List<HeroInfo1> _heroIDs = new List<HeroInfo1>();
        for (int i = 0; i < TeamData.HeroList.Count; i++)
        {
            var tmpHero = new NetClient.HeroInfo1();
            
            tmpHero._hero_id = (ushort)TeamData.HeroList[i];
            tmpHero._exp = (uint)BizHero.GetBoHeroInList(TeamData.HeroList[i], true).exp.Value;
            tmpHero._level = (byte)BizHero.GetBoHeroInList(TeamData.HeroList[i], true).level.Value;

            _heroIDs.Add(tmpHero);
        }
        SetHeroInfo(_heroIDs);
    }
    private void SetHeroInfo(List<HeroInfo1> _heroIDs)
    {
        //清空子节点
        for (int i = 0, imax = GroupBox_Hero.transform.childCount; i < imax; ++i)
        {
            GameObject tmpTrans = GroupBox_Hero.transform.GetChild(0).gameObject;
            tmpTrans.Destroy();
        }
        //初始化子节点
        for (int i = 0; i < _heroIDs.Count; i++)
        {
            GameObject Go_HeroIconPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_HeroIcon_BattleSettlement", false, true);
            GameObject Hero_heroIcon = GameObject.Instantiate(Go_HeroIconPrefab);
            Hero_heroIcon.SetActive(true);
            //重设显示
            Img_HeroIconControl tmpControl = UGUITool.AddMissingComponent<Img_HeroIconControl>(Hero_heroIcon);
            tmpControl.Init(_heroIDs[i],false);
            //设置英雄icon在GroupBox_Hero节点下显示
            Hero_heroIcon.transform.SetParent(GroupBox_Hero.transform);
            // SetParent keeps the world transform by default, so scale and depth are reset
            // afterwards to place the icon flat at scale 1 under the group.
            Hero_heroIcon.transform.localScale = new Vector3(1, 1, 1);
            Hero_heroIcon.transform.localPosition = new Vector3(Hero_heroIcon.transform.localPosition.x, Hero_heroIcon.transform.localPosition.y, 0);
        }
    }
}
