/*
 * Shows the end-of-fight world boss summary from a WorldBossFightResBiz. It displays total damage
 * summed over every hero's _hurt, plus the chest counts earned from each damage tier fully
 * reached, using the same sorted RefWorldBossPersonalDamage table as the battle screen. One button
 * returns to the main stage and another opens a statistics window that receives the same biz; both
 * listeners are added in OnPreOpen and removed in OnPreClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldBossBattleWinWin : UIBaseWindow
{

	WorldBossFightResBiz biz;

	Text txtTotalDamage;

	GameObject goChest0;
	GameObject goChest1;
	GameObject goChest2;

	Text txtChest0;
	Text txtChest1;
	Text txtChest2;

	Button btnQuit;
	Button btnDataStatistics;

	protected override void OnInitGUI()
	{
		txtTotalDamage = UGUITool.GetChildControl<Text>(this.gameObject, "Go_WorldBossBattleWin/Txt_Damage");

		goChest0 = transform.Find("Go_WorldBossBattleWin/Go_Reward/Go_Chest/Go_Chest0").gameObject;
		goChest1 = transform.Find("Go_WorldBossBattleWin/Go_Reward/Go_Chest/Go_Chest1").gameObject;
		goChest2 = transform.Find("Go_WorldBossBattleWin/Go_Reward/Go_Chest/Go_Chest2").gameObject;

		txtChest0 = UGUITool.GetChildControl<Text>(goChest0, "Txt_Num");
		txtChest1 = UGUITool.GetChildControl<Text>(goChest1, "Txt_Num");
		txtChest2 = UGUITool.GetChildControl<Text>(goChest2, "Txt_Num");

		btnQuit = UGUITool.GetChildControl<Button>(this.gameObject, "Go_WorldBossBattleWin/Go_BtnList/Btn_Quit");
		btnDataStatistics = UGUITool.GetChildControl<Button>(gameObject, "Go_WorldBossBattleWin/Go_BtnList/Btn_DataStatistics");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();

		biz = windowBiz as WorldBossFightResBiz;

		var data = biz.Data;

		UInt64 totalDem = 0;
		for (int i = 0; i < data._hero_stats.Count; i++)
		{
			totalDem += data._hero_stats[i]._hurt;
		}

		int endBoxType1 = 0;
		int endBoxType2 = 0;
		int endBoxType3 = 0;

		List<RefWorldBossPersonalDamage> refDStages = RefWorldBossPersonalDamage.GetAllRefWorldBossPersonalDamage();
		refDStages.Sort((RefWorldBossPersonalDamage a, RefWorldBossPersonalDamage b) =>
		{
			return a.CompareTo(b);
		});


		// A tier counts only once total damage reaches its damageMax, e.g. a total of 12000 with
		// tiers ending at 10000 and 30000 awards only the first; box types outside 1 to 3 are
		// logged and ignored.
		for (int i = 0; i < refDStages.Count; i++)
		{
			if (totalDem >= (UInt64)refDStages[i].damageMax)
			{
				var boxType = refDStages[i].boxType;
				if (boxType == 1)
				{
					endBoxType1 += refDStages[i].rewardItemNum;
				}
				else if (boxType == 2)
				{
					endBoxType2 += refDStages[i].rewardItemNum;
				}
				else if (boxType == 3)
				{
					endBoxType3 += refDStages[i].rewardItemNum;
				}
				else
				{
					CatDebugger.LogError("GetDemageStageAndChestCount RefWorldBossPersonalDamage 配表有错");
				}
			}
		}

		// Any exception from the language lookup or the format string leaves the damage text as it
		// was.
		try
		{
			txtTotalDamage.text = string.Format(RefLanguage.GetLanguage("WorldBossBattleTotalDamage").Content, totalDem);
		}
		catch (Exception) { }

		txtChest0.text = endBoxType1.ToString();
		txtChest1.text = endBoxType2.ToString();
		txtChest2.text = endBoxType3.ToString();

		btnQuit.onClick.AddListener(OnConfirmClick);
		btnDataStatistics.onClick.AddListener(OnBtnDataStatistics);
	}

	protected override void OnPreClose()
	{
		btnQuit.onClick.RemoveListener(OnConfirmClick);
		btnDataStatistics.onClick.RemoveListener(OnBtnDataStatistics);
	}

	void OnConfirmClick()
	{
		// The completion callback first invokes the continuation it is handed, then opens MainWin
		// and ResourceWin.
		SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (_cb) =>
		{
			_cb();

			Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
			Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
		});
	}

	void OnBtnDataStatistics()
	{
		Singleton<UIWindowController>.Instance.OpenWindow("PVEBattleDateInfoWin", biz);
	}
}
