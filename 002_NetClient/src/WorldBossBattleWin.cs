/*
 * Runs the world boss battle screen. It shows the countdown, a timed boss attack-up tip, an
 * average damage-per-second figure, a top-seven ranking pushed by the server, and a reward bar
 * that steps through the damage tiers of the RefWorldBossPersonalDamage table. OnInitGUI caches
 * the widgets. OnPreOpen binds the WorldBossBattleBiz, places the bar in the tier holding the
 * current damage, and registers the biz and network callbacks, which OnPreClose later drops. The
 * damage callback only queues newly reached tiers in newDStages. Update eases the bar, flies the
 * chest icon to its slot when a tier fills, and then takes the next queued tier, so curDStage and
 * newDStages are the state those two paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 用于世界Boss战斗的主界面
/// </summary>
public class WorldBossBattleWin : UIBaseWindow
{
	/// <summary>
	/// Source of damage totals, cheer count, heroes and callbacks; assigned from windowBiz in
	/// OnPreOpen and cleared through biz.Clear in OnPreClose.
	/// </summary>
	private WorldBossBattleBiz biz;

	private Text txtCountDown;
	private CatButton btnCheerUp;
	private Text txtCheerUp;

	/// <summary>
	/// Home anchored position of the flying chest icon, captured once in OnInitGUI and restored
	/// after each fly-in so the next tier's chest starts again from the bar.
	/// </summary>
	Vector3 chest2GainPos;

	/// <summary>
	/// Snapshot of one damage tier as the window shows it: the [DamageStageMin, DamageStageMax)
	/// range, the chest type and count that tier awards, and the chest totals of all tiers already
	/// passed when the snapshot was taken. Fin is set once its chest has reached its slot, so the
	/// fly-in runs once per tier.
	/// </summary>
	public class DamageStage
	{
		public int Chest01Count;
		public int Chest02Count;
		public int Chest03Count;

		public long DamageStageMin;
		public long DamageStageMax;

		public int ChestType;
		public int ChestCount;

		public bool Fin;
	}

	RectTransform trChest2Gain;
	Image imgChest2Gain;
	Text txtChest2Gain;

	RectTransform goChest01;
	RectTransform goChest02;
	RectTransform goChest03;

	Text txtChest01Num;
	Text txtChest02Num;
	Text txtChest03Num;

	Slider sliderDamage;
	Text txtTarget;

	Transform heroSkillGOTr;
	HeroSkillControl heroSkillControl;

	Transform heroInfoTr;
	NetBattleTeamControl battleTeamController;

	GameObject goBossLevelUpTip;
	Text txtBossLevelUpTip;

	GameObject goDpsShow;
	Text txtDpsShow;
	Animator dpsAnimator;

	Text txtTotalDmg;
	/// <summary>
	/// Starts at 1 so the first frame after opening already passes the greater-than-one-second
	/// check in Update and refreshes the countdown at once.
	/// </summary>
	float timeCounter = 1.0f;

	protected override void OnInitGUI()
	{
		txtCountDown = this.GetChildControl<Text>("Go_CountDown/Txt_Num");
		btnCheerUp = this.GetChildControl<CatButton>("Go_CheerOn");
		txtCheerUp = this.GetChildControl<Text>("Go_CheerOn/Txt_Value");

		trChest2Gain = transform.FindChild("Go_ChestReward/Go_Progress/Img_Chest").GetComponent<RectTransform>();
		chest2GainPos = trChest2Gain.anchoredPosition;
		imgChest2Gain = trChest2Gain.GetComponent<Image>();
		txtChest2Gain = transform.FindChild("Go_ChestReward/Go_Progress/Txt_ChestNum").GetComponent<Text>();

		goChest01 = transform.FindChild("Go_ChestReward/Go_ChestList/Go_Chest0").GetComponent<RectTransform>();
		goChest02 = transform.FindChild("Go_ChestReward/Go_ChestList/Go_Chest1").GetComponent<RectTransform>();
		goChest03 = transform.FindChild("Go_ChestReward/Go_ChestList/Go_Chest2").GetComponent<RectTransform>();

		txtChest01Num = UGUITool.GetChildControl<Text>(goChest01.gameObject, "Txt_Num");
		txtChest02Num = UGUITool.GetChildControl<Text>(goChest02.gameObject, "Txt_Num");
		txtChest03Num = UGUITool.GetChildControl<Text>(goChest03.gameObject, "Txt_Num");

		sliderDamage = this.GetChildControl<Slider>("Go_ChestReward/Go_Progress/Pgb_Damage");
		txtTotalDmg = this.GetChildControl<Text>("Go_ChestReward/Go_Progress/Go_Damage/Txt_Num");
		txtTarget = this.GetChildControl<Text>("Go_ChestReward/Go_Progress/Txt_Target");

		heroSkillGOTr = transform.FindChild("Go_HeroSkill");
		heroSkillControl = heroSkillGOTr.GetComponent<HeroSkillControl>();

		heroInfoTr = transform.FindChild("Go_HeroInfo");
		battleTeamController = base.gameObject.GetChildControl<NetBattleTeamControl>("Go_HeroInfo");

		// Rows Go_Player0 to Go_Player6 are cached in four parallel lists sharing one index;
		// OnRecv_WorldBossRankInfoNotify relies on that alignment, and the row count caps how many
		// rank entries can show.
		for (int i = 0; i < 7; ++i)
		{
			var go = transform.FindChild(string.Format("Go_RankList/Go_Player{0}", i)).gameObject;
			var txtR = go.transform.GetChildControl<Text>("Txt_Rank");
			var txtN = go.transform.GetChildControl<Text>("Txt_Name");
			var txtD = go.transform.GetChildControl<Text>("Txt_Damage");
			goRanks.Add(go);
			txtRankNames.Add(txtN);
			txtRankRanks.Add(txtR);
			txtRankDamages.Add(txtD);
		}

		goBossLevelUpTip = transform.FindChild("Go_BossLevelUpTip").gameObject;
		txtBossLevelUpTip = goBossLevelUpTip.transform.GetChildControl<Text>("Txt_BossLevelUpTip");

		goDpsShow = transform.FindChild("Go_TotalDamage/Go_Num").gameObject;
		txtDpsShow = goDpsShow.transform.GetChildControl<Text>("Txt_Num");
		dpsAnimator = goDpsShow.GetComponent<Animator>();
	}

	private List<GameObject> goRanks = new List<GameObject>();
	private List<Text> txtRankNames = new List<Text>();
	private List<Text> txtRankRanks = new List<Text>();
	private List<Text> txtRankDamages = new List<Text>();

	/// <summary>
	/// Damage tier table, sorted once in OnPreOpen and reused by the damage callback.
	/// </summary>
	List<RefWorldBossPersonalDamage> refDStages;
	/// <summary>
	/// Tier the bar currently shows; replaced only in Update, after its chest fly-in finishes.
	/// </summary>
	DamageStage curDStage;

	/// <summary>
	/// First-in, first-out queue of tiers reached by the damage callback but not yet shown; Update
	/// takes from index 0.
	/// </summary>
	List<DamageStage> newDStages = new List<DamageStage>();

	protected override void OnPreOpen()
	{
		base.OnPreOpen();

		biz = windowBiz as WorldBossBattleBiz;

		btnCheerUp.onClick.AddListener(() =>
		{
			CheerUpBtnOnClick();
		});

		// Each cheer-up counts as 10%, e.g. 3 cheers show "30%"; the callback below keeps the
		// label current.
		txtCheerUp.text = (biz.TotalCheerUpTimes * 10) + "%";
		biz.RegOnCheerUp(() =>
		{
			txtCheerUp.text = (biz.TotalCheerUpTimes * 10) + "%";
		});

		//伤害阶梯
		refDStages = RefWorldBossPersonalDamage.GetAllRefWorldBossPersonalDamage();
		refDStages.Sort((RefWorldBossPersonalDamage a, RefWorldBossPersonalDamage b) =>
		{
			return a.CompareTo(b);
		});

		//计算宝箱数量,取出伤害值所在 DamageStage  用于往伤害界面/显示当前 下一可领取宝箱的数据
		int btype1 = 0;
		int btype2 = 0;
		int btype3 = 0;

		RefWorldBossPersonalDamage rDStage = null;
		for (int i = 0; i < refDStages.Count; i++)
		{
			if (biz.TotalDemage >= refDStages[i].damageMax)
			{
				var boxType = refDStages[i].boxType;
				if (boxType == 1)
				{
					btype1 += refDStages[i].rewardItemNum;
				}
				else if (boxType == 2)
				{
					btype2 += refDStages[i].rewardItemNum;
				}
				else if (boxType == 3)
				{
					btype3 += refDStages[i].rewardItemNum;
				}
				else
				{
					CatDebugger.LogError("GetDemageStageAndChestCount RefWorldBossPersonalDamage 配表有错");
				}
			}
			if (biz.TotalDemage >= refDStages[i].damageMin && biz.TotalDemage < refDStages[i].damageMax)
			{
				rDStage = refDStages[i];
			}
			else if (rDStage == null && i == refDStages.Count - 1)
			{
				rDStage = refDStages[i];
			}
		}

		//计算完成伤害
		curDStage = new DamageStage();
		curDStage.Chest01Count = btype1;
		curDStage.Chest02Count = btype2;
		curDStage.Chest03Count = btype3;

		curDStage.DamageStageMin = rDStage.damageMin;
		curDStage.DamageStageMax = rDStage.damageMax;

		curDStage.ChestType = rDStage.boxType;
		curDStage.ChestCount = rDStage.rewardItemNum;

		// Integer division shows the goal in units of 10,000 with a W suffix, e.g. 250000 gives
		// "25W" and 5000 gives "0W".
		txtTarget.text = curDStage.DamageStageMax / 10000 + "W";

		if (rDStage.boxType == 1)
		{
			RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_01_Close");
		}
		else if(rDStage.boxType == 2)
		{
			RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_02_Close");
		}
		else if (rDStage.boxType == 3)
		{
			RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_03_Close");
		}

		txtChest2Gain.text = curDStage.ChestCount.ToString();

		// The bar spans only the current tier, so its fill shows progress inside that tier; the
		// Slider clamps value into that range.
		sliderDamage.minValue = rDStage.damageMin;
		sliderDamage.maxValue = rDStage.damageMax;
		sliderDamage.value = biz.TotalDemage;

		txtChest01Num.text = btype1.ToString();
		txtChest02Num.text = btype2.ToString();
		txtChest03Num.text = btype3.ToString();

		txtTotalDmg.text = biz.TotalDemage.ToString();


		heroSkillControl.Init();
		// The current dungeon stage is cast with as to MultiDungeonStage, so this window expects
		// that stage type to be active when it opens.
		heroSkillControl.SetButtonActive(((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as MultiDungeonStage)).ActiveButtonList);
        battleTeamController.Init(biz.Hero01, biz.HeroDead01, biz.Hero02, biz.HeroDead02, biz.Hero03, biz.HeroDead03, biz.LeaderHeroIdx);

		// Seeds the countdown before the first Update tick; milliseconds are truncated to whole
		// seconds.
		txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringMS((int)GetTimeLeftMs() / 1000);

		txtDpsShow.text = "0";
        goBossLevelUpTip.SetActive(false);

        //////////////////////////////////////////////////////
        // 注册本界面状态处理的逻辑
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.WorldBossRankInfoNotify, OnRecv_WorldBossRankInfoNotify);

        // 三个英雄任意一个死
        biz.RegOnTop3HeroDead((_d) =>
        {
            battleTeamController.OnHeroDead(_d, _d.IsLeader);
        });

        // 此英雄重生了，血量回满
        biz.RegOnSetHeroInTop3Action((_a, _isLeader, _idx) =>
        {
            battleTeamController.SetHero(_a, _isLeader, _idx);
        });

        // 英雄入场后的处理逻辑
        biz.RegOnHeroDeformateAction((_a, _isLeader) =>
        {
            battleTeamController.OnHeroDeformate(_a, _isLeader);
        });

        // 同步队员切位
        biz.RegOnSwitchLeader(battleTeamController.OnMyHeroSwitchLeader);

        // 战斗中，英雄切位逻辑
        battleTeamController.RegSwitchLeaderHeroAction(biz.DoSwitchLeader);

        // On each damage update, recomputes the chest totals and the tier containing the damage
        // but only queues that tier; the widgets switch later in Update. Unlike OnPreOpen there is
        // no last-tier fallback, so damage outside every range queues nothing.
        biz.RegOnUpdateDemage(() =>
        {
            txtTotalDmg.text = biz.TotalDemage.ToString();

            int btype1 = 0;
            int btype2 = 0;
            int btype3 = 0;

            RefWorldBossPersonalDamage rDStage = null;
            for (int i = 0; i < refDStages.Count; i++)
            {
                if (biz.TotalDemage >= refDStages[i].damageMax)
                {
                    var boxType = refDStages[i].boxType;
                    if (boxType == 1)
                    {
                        btype1 += refDStages[i].rewardItemNum;
                    }
                    else if (boxType == 2)
                    {
                        btype2 += refDStages[i].rewardItemNum;
                    }
                    else if (boxType == 3)
                    {
                        btype3 += refDStages[i].rewardItemNum;
                    }
                    else
                    {
                        CatDebugger.LogError("GetDemageStageAndChestCount RefWorldBossPersonalDamage 配表有错");
                    }
                }
                if (biz.TotalDemage >= refDStages[i].damageMin && biz.TotalDemage < refDStages[i].damageMax)
                {
                    rDStage = refDStages[i];
                }
            }
            
            // Tiers are told apart by damageMin: a tier equal to the queue tail, or to curDStage
            // when the queue is empty, is not queued again, so repeated updates within one tier
            // change nothing.
            if (rDStage != null)
            {
                if (newDStages.Count > 0)
                {
                    if (newDStages[newDStages.Count - 1].DamageStageMin == rDStage.damageMin)
                    {
                        return;
                    }
                }
                else
                {
                    if (curDStage == null || rDStage.damageMin == curDStage.DamageStageMin)
                    {
                        return;
                    }
                }

                var cdStage = new DamageStage();

                cdStage.Chest01Count = btype1;
                cdStage.Chest02Count = btype2;
                cdStage.Chest03Count = btype3;

                cdStage.DamageStageMin = rDStage.damageMin;
                cdStage.DamageStageMax = rDStage.damageMax;
                cdStage.ChestType = rDStage.boxType;
                cdStage.ChestCount = rDStage.rewardItemNum;

                newDStages.Add(cdStage);

            }
        });
	}

	void CheerUpBtnOnClick()
	{
		Singleton<UIWindowController>.Instance.OpenWindow("WorldBossInspireWin", biz);
	}



	/// <summary>
	/// Has a once-per-second block for the countdown, attack-up tip and DPS, then on every frame
	/// eases the bar and drives the chest fly-in.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		timeCounter += Time.deltaTime;
		if (timeCounter > 1.0f)
		{
			// Reset rather than decremented, so each tick lasts slightly over one second and
			// leftover frame time is dropped.
			timeCounter = 0.0f;

			var timeLeft = (int)GetTimeLeftMs();
			txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringMS(timeLeft / 1000);

			//升级逻辑CountDown0:30攻击强化：200%，0:45攻击强化：300%，0:60攻击强化：400% ，0:75攻击强化：600%，0:90攻击强化：800%，0:105攻击强化：1200%，0:120攻击强化：1800%
			//0:135攻击强化：3600%，0:150攻击强化：6400%，0:165攻击强化：10000%，0:180攻击强化：15000%,0:195攻击强化：20000%,0:210攻击强化：35000%,0:225攻击强化：70000%,0:240玩家倒下世界Boss恢复10%

			var timeC = (240 - timeLeft / 1000);
			// timeC is seconds elapsed in a 240-second fight; from 30 onward each 15-second band
			// picks a higher percentage, e.g. 150 s left gives timeC 90 and 800. Before 30 s
			// AtkLevel stays -1 and no tip shows, and if more than 240 s remain timeC is negative.
			int AtkLevel = -1;
			if (timeC >= 30 && timeC < 45)
			{
				AtkLevel = 200;
			}
			else if (timeC >= 45 && timeC < 60)
			{
				AtkLevel = 300;
			}
			else if (timeC >= 60 && timeC < 75)
			{
				AtkLevel = 400;
			}
			else if (timeC >= 75 && timeC < 90)
			{
				AtkLevel = 600;
			}
			else if (timeC >= 90 && timeC < 105)
			{
				AtkLevel = 800;
			}
			else if (timeC >= 105 && timeC < 120)
			{
				AtkLevel = 1200;
			}
			else if (timeC >= 120 && timeC < 135)
			{
				AtkLevel = 1800;
			}
			else if (timeC >= 135 && timeC < 150)
			{
				AtkLevel = 3600;
			}
			else if (timeC >= 150 && timeC < 165)
			{
				AtkLevel = 6400;
			}
			else if (timeC >= 165 && timeC < 180)
			{
				AtkLevel = 10000;
			}
			else if (timeC >= 180 && timeC < 195)
			{
				AtkLevel = 15000;
			}
			else if (timeC >= 195 && timeC < 210)
			{
				AtkLevel = 20000;
			}
			else if (timeC >= 210 && timeC < 225)
			{
				AtkLevel = 35000;
			}
			else if (timeC >= 225 && timeC < 240)
			{
				AtkLevel = 70000;
			}
			else if (timeC >= 240)
			{
				//玩家倒下世界Boss恢复10%
				AtkLevel = 100000;
			}

			if (AtkLevel != -1)
			{
				// While a level applies, the tip is switched off and on again every tick, so the
				// object is re-enabled each second with the new text.
				goBossLevelUpTip.SetActive(false);
				goBossLevelUpTip.SetActive(true);
				txtBossLevelUpTip.text = GameMessage.GetLang("WorldBossBattleAtkUp", AtkLevel);
			}

			//战斗中DPS数字每秒刷新时，需要有个从上往下的刷新准备
			if (timeC > 0)
			{
				// Average damage per elapsed second, e.g. 9000 damage at timeC 30 gives 300; the
				// check above keeps the divisor positive. Text and the NumChange animation,
				// restarted from time 0, change only when the value differs from the last one
				// shown.
				var curDps = biz.TotalDemage / timeC;
				if (curDps != this.dps)
				{
					this.dps = (long)curDps;
					//数字刷新 特效
					dpsAnimator.Play("NumChange", 0, 0f);
					txtDpsShow.text = this.dps.ToString();
				}
			}
		}

		//累积伤害通过计算后，应当显示为一个进度条
		if (biz.TotalDemage < curDStage.DamageStageMax)
		{
			// Moves the bar a deltaTime fraction of the remaining gap each frame, so it closes
			// fast at first and then slows.
			sliderDamage.value = Mathf.Lerp(sliderDamage.value, biz.TotalDemage, Time.deltaTime);
		}
		else
		{
			// Damage has reached this tier's max: easing continues until the clamped slider sits
			// within 0.01 of the max, and then the fly-in below runs, guarded by Fin.
			if (sliderDamage.value < curDStage.DamageStageMax)
			{
				sliderDamage.value = Mathf.Lerp(sliderDamage.value, biz.TotalDemage, Time.deltaTime);
			}

			if (Mathf.Abs(curDStage.DamageStageMax - sliderDamage.value) < 0.01f && !curDStage.Fin)
			{
				//在进度条满时飞走变为对应颜色且数字加1
				if (curDStage.ChestType == 1)
				{
					// Lerp starts at the target slot with the current position as its second end,
					// so each frame puts the icon at the slot plus deltaTime of the remaining
					// offset; at 60 fps it covers about 98% of the distance per frame.
					trChest2Gain.transform.position = Vector3.Lerp(goChest01.transform.position, trChest2Gain.transform.position, Time.deltaTime);

					var moveL = trChest2Gain.transform.position - goChest01.transform.position;
					// Arrival means less than 0.1 units away, since the squared distance is
					// compared with 0.01.
					if (moveL.sqrMagnitude < 0.01f)
					{
						Singleton<SFXPlay>.Instance.PlayUIEffect(this.goChest01.gameObject, "E_UI_EquipUpgrade_3", 1.0f, true, WindowType.Flag, 0);
						// Marks the tier done and sends the icon home; the next tier is taken only
						// if one is already queued at this moment, otherwise curDStage stays
						// finished and this block is skipped on later frames.
						curDStage.Fin = true;

						trChest2Gain.anchoredPosition = chest2GainPos;

						if (newDStages.Count != 0)
						{
							// Taking the queue head switches the target text, closed-chest sprite,
							// count, bar range and chest totals to the next tier; the bar value
							// jumps straight to the total and the slider clamps it.
							curDStage = newDStages[0];

							txtTarget.text = curDStage.DamageStageMax / 10000 + "W";

							newDStages.RemoveAt(0);

							if (curDStage.ChestType == 1)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_01_Close");
							}
							else if (curDStage.ChestType == 2)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_02_Close");
							}
							else if (curDStage.ChestType == 3)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_03_Close");
							}
							else
							{
								CatDebugger.LogError("curDStage.ChestType err");
							}

							txtChest2Gain.text = curDStage.ChestCount.ToString();

							Singleton<SFXPlay>.Instance.PlayUIEffect(trChest2Gain.gameObject, "E_UI_RageSkill_Step_3", 1.0f, true, WindowType.Flag, 0);

							//重置时再滚动一次
							sliderDamage.minValue = curDStage.DamageStageMin;
							sliderDamage.maxValue = curDStage.DamageStageMax;
							sliderDamage.value = biz.TotalDemage;								

							txtChest01Num.text = curDStage.Chest01Count.ToString();
							txtChest02Num.text = curDStage.Chest02Count.ToString();
							txtChest03Num.text = curDStage.Chest03Count.ToString();
							
						}						
					}
				}
				else if(curDStage.ChestType == 2)
				{
					// Same sequence as the type 1 branch, flying to the second chest slot.
					trChest2Gain.transform.position = Vector3.Lerp(goChest02.transform.position, trChest2Gain.transform.position, Time.deltaTime);

					var moveL = trChest2Gain.transform.position - goChest02.transform.position;
					if (moveL.sqrMagnitude < 0.01f)
					{
						Singleton<SFXPlay>.Instance.PlayUIEffect(this.goChest02.gameObject, "E_UI_EquipUpgrade_3", 1.0f, true, WindowType.Flag, 0);
						curDStage.Fin = true;

						trChest2Gain.anchoredPosition = chest2GainPos;

						if(newDStages.Count != 0)
						{
							curDStage = newDStages[0];

							txtTarget.text = curDStage.DamageStageMax / 10000 + "W";

							newDStages.RemoveAt(0);

							if (curDStage.ChestType == 1)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_01_Close");
							}
							else if (curDStage.ChestType == 2)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_02_Close");
							}
							else if (curDStage.ChestType == 3)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_03_Close");
							}
							else
							{
								CatDebugger.LogError("curDStage.ChestType err");
							}

							txtChest2Gain.text = curDStage.ChestCount.ToString();

							Singleton<SFXPlay>.Instance.PlayUIEffect(trChest2Gain.gameObject, "E_UI_RageSkill_Step_3", 1.0f, true, WindowType.Flag, 0);

							//重置时再滚动一次
							sliderDamage.minValue = curDStage.DamageStageMin;
							sliderDamage.maxValue = curDStage.DamageStageMax;
							sliderDamage.value = biz.TotalDemage;

							txtChest01Num.text = curDStage.Chest01Count.ToString();
							txtChest02Num.text = curDStage.Chest02Count.ToString();
							txtChest03Num.text = curDStage.Chest03Count.ToString();
						}
					}
				}
				else if (curDStage.ChestType == 3)
				{
					// Same sequence again, flying to the third chest slot.
					trChest2Gain.transform.position = Vector3.Lerp(goChest03.transform.position, trChest2Gain.transform.position, Time.deltaTime);

					var moveL = trChest2Gain.transform.position - goChest03.transform.position;
					if (moveL.sqrMagnitude < 0.01f)
					{
						Singleton<SFXPlay>.Instance.PlayUIEffect(this.goChest03.gameObject, "E_UI_EquipUpgrade_3", 1.0f, true, WindowType.Flag, 0);
						curDStage.Fin = true;

						trChest2Gain.anchoredPosition = chest2GainPos;

						if (newDStages.Count != 0)
						{
							curDStage = newDStages[0];

							txtTarget.text = curDStage.DamageStageMax / 10000 + "W";

							newDStages.RemoveAt(0);

							if (curDStage.ChestType == 1)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_01_Close");
							}
							else if (curDStage.ChestType == 2)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_02_Close");
							}
							else if (curDStage.ChestType == 3)
							{
								RefIcon.SetSprite(imgChest2Gain, "Icon_Chest_03_Close");
							}
							else
							{
								CatDebugger.LogError("curDStage.ChestType err");
							}

							txtChest2Gain.text = curDStage.ChestCount.ToString();

							Singleton<SFXPlay>.Instance.PlayUIEffect(trChest2Gain.gameObject, "E_UI_RageSkill_Step_3", 1.0f, true, WindowType.Flag, 0);

							//重置时再滚动一次
							sliderDamage.minValue = curDStage.DamageStageMin;
							sliderDamage.maxValue = curDStage.DamageStageMax;
							sliderDamage.value = biz.TotalDemage;

							txtChest01Num.text = curDStage.Chest01Count.ToString();
							txtChest02Num.text = curDStage.Chest02Count.ToString();
							txtChest03Num.text = curDStage.Chest03Count.ToString();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Both times are unsigned milliseconds, so the subtraction runs only while the finish is still
	/// ahead; past it the method returns 0 instead of a wrapped huge value.
	/// </summary>
	uint GetTimeLeftMs()
	{
		var finishTime = Singleton<NetBattleMgr>.Instance.DungeonFinTimeMs;
		var localTime = Singleton<NetBattleMgr>.Instance.LocalTimeMs;
		uint deltaTime = 0;
		if (localTime < finishTime)
		{
			deltaTime = finishTime - localTime;
		}

		return deltaTime;
	}

	protected override void OnPreClose()
	{
		// Dropping curDStage, the queue and dps means a reopen starts from the fresh computation
		// in OnPreOpen; the button listener and notify handler added on open are also removed
		// here.
		biz.Clear();

		curDStage = null;
		newDStages.Clear();

        if (heroSkillControl)
        {
            heroSkillControl.Dispose();
        }
        if (battleTeamController)
        {
            battleTeamController.Dispose();
        }

		btnCheerUp.onClick.RemoveAllListeners();

		this.dps = 0;

		NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.WorldBossRankInfoNotify, OnRecv_WorldBossRankInfoNotify);

        base.OnPreClose();
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
	}

	void OnRecv_WorldBossRankInfoNotify(NetClient.ProtoRecv _protoRecv)
	{
		var quest = new NetClient.WorldBossRankInfoNotify();
		_protoRecv.UnPack<NetClient.WorldBossRankInfoNotify>(quest);

		// Rows past the received entries are hidden, and entries past the seven rows are dropped.
		for (int i = 0; i < goRanks.Count; ++i)
		{
			if (i >= quest._rank_infos.Count)
			{
				goRanks[i].SetActive(false);
				continue;
			}
			goRanks[i].SetActive(true);
			txtRankNames[i].text = quest._rank_infos[i]._name;
			txtRankRanks[i].text = quest._rank_infos[i]._rank.ToString();

			// Damage arrives as two 32-bit halves: the high half is shifted left 32 and the low
			// half added, e.g. high 1 and low 5 give 4294967301.
			ulong dmg = quest._rank_infos[i]._hurt_high32;
			dmg = (dmg << 32) + quest._rank_infos[i]._hurt_low32;
			txtRankDamages[i].text = dmg.ToString();
		}
	}

	/// <summary>
	/// Last shown per-second damage; Update compares against it so the text and animation change
	/// only on a new value, and it is zeroed on close.
	/// </summary>
	private long dps = 0;
}
