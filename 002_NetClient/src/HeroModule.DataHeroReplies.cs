/*
 * Holds the hero module's shared hero store and, on each hero's data object, the handlers for
 * server replies that change that hero. HeroPersistent keeps static hero lists, a map of DataHero
 * objects and the reactive current hero. DataHero.HeroBreak sends a break request for its own
 * hero_id and OnRecv_HeroBreak applies the reply, while the one-key skill handler parses returned
 * skill levels. ReInstallWithInheritResult overwrites levels, runes, break level, training and
 * skill data from an inherit result. The reply handlers update data first, then recalculate
 * properties or red points, and only then notify callbacks and broadcast.
 */
using System;
using System.Collections.Generic;
using UniRx;
using NetClient;
using UnityEngine;

public partial class HeroModule
{
	/// <summary>
	/// 英雄数据集合
	/// </summary>
	private class HeroPersistent
	{
		/// <summary>
		/// 英雄列表
		/// </summary>
		public static List<int> HeroList = new List<int>();
		/// <summary>
		/// 拥有的英雄列表
		/// </summary>
		public static List<int> HaveHeroList = new List<int>();
		/// <summary>
		/// 英雄的数据
		/// </summary>
		public static Dictionary<int, DataHero> HeroDict = new Dictionary<int, DataHero>();
		/// <summary>
		/// 当前英雄
		/// </summary>
		public static ReactiveProperty<DataHero> CurrentHero = new ReactiveProperty<DataHero>();
	}

	/// <summary>
	/// 英雄数据的结构体
	/// </summary>
	public struct BoHeroInfoStruct
	{
		/// <summary>
		/// Being a struct, it is copied on assignment, so edits to a copy stay local.
		/// </summary>
		public int id;
		public int level;
		public int breakLevel;
		public int rankLevel;
		public int starLevel;
		public bool actived;
		public int runeCount;
		public int shardCount;
		public int exp;
		public int phase;
		public int fightPower;
		public int uniqueWeaponLevel;
		public int strength;
		public int dexterity;
		public int intelligence;
		public int constitution;
	}

	/// <summary>
	/// 英雄的数据
	/// </summary>
	private partial class DataHero
	{
		#region 接口
		public delegate void HeroDataHandler();
		#endregion

		#region 回调事件
		/// <summary>
		/// Reply handler for a one-key skill upgrade; the callback is nulled after either outcome
		/// so it fires once, and any other InCode leaves it in place.
		/// </summary>
		void HeroSkillLevelUpOneKeyCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
		{
			HeroSkillLevelUpOnekey _clentSendParam = _protoSend.ProtoBody as HeroSkillLevelUpOnekey;
			switch (_protoRecv.InCode)
			{
				case InCodes.OpNg:
					CatDebugger.Log(string.Format("英雄：{0} ；技能：{1} ； 一键升级到{2}级失败！", _clentSendParam._hero_id, (SkillCategory)_clentSendParam._skill_idx, _clentSendParam._expect_level));
					if (null != heroSkillLevelUpOnekeyCallBack)
					{
						heroSkillLevelUpOnekeyCallBack(false, new SkillTrainData());
						heroSkillLevelUpOnekeyCallBack = null;
					}
					break;
				case InCodes.HeroSkillLevelUpOnekeyOk:
					HeroSkillLevelUpOnekeyOk resultSkillLevelUpOneKey = new HeroSkillLevelUpOnekeyOk();
					_protoRecv.UnPack(resultSkillLevelUpOneKey);
					// The reply holds six comma-separated levels in the order mobaLevel01,
					// mobaLevel02, rageLevel01 to rageLevel03, specialLevel, each clamped to at
					// least 1, so "0,4,2,1,1,1" stores mobaLevel01 as 1; fewer than six fields or
					// a non-number throws.
					string[] skills_level = resultSkillLevelUpOneKey._skills_level.Split(',');
					skillTrainData.mobaLevel01 = Mathf.Clamp(int.Parse(skills_level[0]), 1, int.MaxValue);
					skillTrainData.mobaLevel02 = Mathf.Clamp(int.Parse(skills_level[1]), 1, int.MaxValue);
					skillTrainData.rageLevel01 = Mathf.Clamp(int.Parse(skills_level[2]), 1, int.MaxValue);
					skillTrainData.rageLevel02 = Mathf.Clamp(int.Parse(skills_level[3]), 1, int.MaxValue);
					skillTrainData.rageLevel03 = Mathf.Clamp(int.Parse(skills_level[4]), 1, int.MaxValue);
					skillTrainData.specialLevel = Mathf.Clamp(int.Parse(skills_level[5]), 1, int.MaxValue);
					HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroSkill);
					if (null != heroSkillLevelUpOnekeyCallBack)
					{
						heroSkillLevelUpOnekeyCallBack(true, skillTrainData);
						heroSkillLevelUpOnekeyCallBack = null;
					}
					// Broadcast after the callback, so listeners see the already updated
					// skillTrainData.
					MsgSender.SendMsg(SendType.HeroSkillUp);
					break;
			}
		}
		#endregion
		#region 请求英雄

		/// <summary>
		/// 英雄的升阶
		/// </summary>
		/// <param name="_callBack"></param>
		public void HeroBreak(Action<bool> _callBack)
		{
			// Stored for OnRecv_HeroBreak to report the result; hero_id is sent as a ushort.
			heroBreakCallBack = _callBack;
			ProtoSender.Send_HeroBreak((ushort)hero_id, OnRecv_HeroBreak);
		}

		void OnRecv_HeroBreak(ProtoSend _protoSend, ProtoRecv _protoRecv)
		{
			switch (_protoRecv.InCode)
			{
				case InCodes.OpNg:
					GameMessage.TipsMessage("Receive heroBreak OpNg from server! ");
					if (null != heroBreakCallBack)
					{
						heroBreakCallBack(false);
					}
					break;
				case InCodes.HeroBreachOk:
					HeroBreachOk breack = new HeroBreachOk();
					_protoRecv.UnPack(breack);
					// The new break level is taken from the server reply rather than computed
					// locally.
					BreakLevel.Value = breack._breach_level;
					if (breack._cost_equip)
					{
						// When the break consumed an equip, that instance is removed from the
						// backpack using the id in the reply.
						Singleton<ItemManager>.Instance.DeleteEquipFromBackpack(((int)breack._cost_inst_id));
					}
					// Recalculated after the break level and items are updated so the properties
					// include the new level.
					CalculateProperties();
					HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroBreak);
					MsgSender.SendMsg(SendType.HeroBreakSuccess, hero_id);
					if (null != heroBreakCallBack)
					{
						heroBreakCallBack(true);
					}

					break;
			}
		}
		#endregion

		#region 更新本地数据
		//将新英雄继承的结果数据装载到本地
		public void ReInstallWithInheritResult(HeroInheritInfo _inHeritResult)
		{
			//重装等级
			_level.Value = _inHeritResult._level;
			// The star field is divided by 10 with integer division, so 35 becomes star level 3.
			_starLevel.Value = _inHeritResult._star / 10;
			_rankLevel.Value = _inHeritResult._rank;
			//重装经验
			_exp.Value = ((int)_inHeritResult._exp);

			//重装符文数据
			string[] runes = _inHeritResult._runes.Split(',');
			// An empty entry keeps that slot's current rune, and only ids that differ are written.
			for (int i = 0; i < runes.Length; i++)
			{
				if (!string.IsNullOrEmpty(runes[i]))
				{
					int _num = int.Parse(runes[i]);
					if (_runeIds[i] != _num)
					{
						_runeIds[i] = _num;
					}
				}
			}

			//重装英雄的突破等级
			BreakLevel.Value = _inHeritResult._breach_lv;

			//根据继承训练数据判断是否将训练数据重装
			if (!string.IsNullOrEmpty(_inHeritResult._train_save_attr))
			{
				// Five values in the order MaxHpTrainData, PhyAttTrainData, MagicAttTrainData,
				// PhyDefTrainData, MagicDefTrainData; an empty string keeps the current training
				// data.
				string[] _trainSavaTrue = _inHeritResult._train_save_attr.Split(',');
				MaxHpTrainData.Value = int.Parse(_trainSavaTrue[0]);
				PhyAttTrainData.Value = int.Parse(_trainSavaTrue[1]);
				MagicAttTrainData.Value = int.Parse(_trainSavaTrue[2]);
				PhyDefTrainData.Value = int.Parse(_trainSavaTrue[3]);
				MagicDefTrainData.Value = int.Parse(_trainSavaTrue[4]);
			}

			// Copied whether or not it is empty, unlike the saved training values above.
			heroTrainTempString = _inHeritResult._train_temp_attr;

			//重装技能数据
			if (!string.IsNullOrEmpty(_inHeritResult._skills_level))
			{
				// Same six-field layout and clamp to at least 1 as the one-key skill reply.
				string[] _levelString = _inHeritResult._skills_level.Split(',');
				skillTrainData.mobaLevel01 = Mathf.Clamp(int.Parse(_levelString[0]), 1, int.MaxValue);
				skillTrainData.mobaLevel02 = Mathf.Clamp(int.Parse(_levelString[1]), 1, int.MaxValue);
				skillTrainData.rageLevel01 = Mathf.Clamp(int.Parse(_levelString[2]), 1, int.MaxValue);
				skillTrainData.rageLevel02 = Mathf.Clamp(int.Parse(_levelString[3]), 1, int.MaxValue);
				skillTrainData.rageLevel03 = Mathf.Clamp(int.Parse(_levelString[4]), 1, int.MaxValue);
				skillTrainData.specialLevel = Mathf.Clamp(int.Parse(_levelString[5]), 1, int.MaxValue);
			}

			//将符文的栏位数据修正
			for (int i = runes.Length; i < RuneIds.Count; i++)
			{
				// This clears only the rune slots that the inherit result does not cover, so the
				// slots loaded above keep their inherited runes.
				RuneIds[i] = 0;
			}

			//修正唯一神器的等级
			uniqueWeaponLevel.Value = _inHeritResult._weapon_level;

			//重新计算英雄的属性数据
			CalculateProperties();

			//红点数据更新
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
			// These red-point checks run after CalculateProperties, so they see the recomputed
			// values.
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroBreak);
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroSkill);
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroTrain);
			HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroUniqueWeapons);
		}
		#endregion
	}
}
