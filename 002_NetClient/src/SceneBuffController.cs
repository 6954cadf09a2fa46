/*
 * Runs one pickup placed in a dungeon scene. Initialize reads its reference data, starts its
 * effects and fills a name label that Awake created on the HUD canvas. Each frame, Update expires
 * the pickup once its configured duration runs out and keeps the label above it. After a
 * one-second delay, Update also compares the main hero's squared distance with the cast radius. On
 * contact it gives buffs, shields and healing to the hero alone or to nearby group members, swaps
 * the effects for an end effect, broadcasts GetSceneBuff and removes itself through DoDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneBuffController : MonoBehaviour
{
	public RefSceneBuff __ref_data;
	GameObject goText;
	Text txtName;
	RefBuffEffect __buff_effect;
	int skillLevel;

	float __wait_for_start_time = 0;
	float __duration;
	//施法距离
	float __cast_radius;
	//生效范围
	float __effect_radius;
	// 这个场景buff消失前的特效
	EffectCtrl __start_effect;
	EffectCtrl __last_effect;

	void Awake ()
	{
		// The label is a separate object under the HUD canvas, not a child of this pickup, so it
		// does not move or die with it: Update repositions it and DoDestroy destroys it
		// explicitly.
		goText = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("sceneBuffNameCtrl", false));
		goText.transform.SetParent(HUDRoot.Instance.canvas01.transform);
		goText.transform.localScale = Vector3.one;
		goText.transform.position = new Vector3(
			transform.position.x,
			transform.position.y,
			transform.position.z);
		UGUITool.AddMissingComponent<FacingMainCamera> (goText);
		// Initialize writes to txtName, so Awake must have run before Initialize is called.
		txtName = UGUITool.GetChildControl<Text> (goText,"Go_Name/Txt_Name");
	}
	
	void Start ()
	{
		
	}

	public void Initialize (RefSceneBuff _scene_buff_rd, int _skillLevel)
	{
		__duration = 0f;
		__ref_data = _scene_buff_rd;
		// 开始检测玩家与它之间的距离的倒计时时间;1秒以后开始检测
		__wait_for_start_time = 1f;
		if (__ref_data != null)
		{
			skillLevel = _skillLevel;
			// Radii are stored in units of one ten-thousandth and then squared, so Update can
			// compare them with SqrMagnitude without a square root; castRadius 20000 becomes 2 and
			// is kept as 4.
			__cast_radius = __ref_data.castRadius * 0.0001f;
			__effect_radius = __ref_data.effectRadius * 0.0001f;
			__cast_radius *= __cast_radius;
			__effect_radius *= __effect_radius;
			txtName.text = GameMessage.GetLang (__ref_data.name);
			__buff_effect = RefBuffEffect.GetRefData (__ref_data.effectId);
			if (__buff_effect != null)
			{
				// 持续特效
				if (!string.IsNullOrEmpty (__buff_effect.StartEffect))
				{
					__start_effect = SFXPlay.Instance.Play (gameObject, __buff_effect.StartEffect, Vector3.zero, 1f);
				}
				if (!string.IsNullOrEmpty (__buff_effect.EffectName))
				{
					__last_effect = SFXPlay.Instance.Play (gameObject, __buff_effect.EffectName, Vector3.zero, 1f);
				}
			}
		}
	}

	void Update ()
	{
		if (__ref_data == null)
		{
			return;
		}
		// A duration of zero or less means the pickup never expires and stays until it is taken.
		if (__ref_data.duration > 0f)
		{
			__duration += Time.deltaTime;
			if (__duration > __ref_data.duration)
			{
				DoDestroy ();
				return;
			}
		}
		// The label follows the pickup with the per-buff offset fix added.
		goText.transform.position = new Vector3(
			transform.position.x + __ref_data.fix.x,
			transform.position.y + __ref_data.fix.y,
			transform.position.z + __ref_data.fix.z);
		// 获取玩家
		Actor hero = PlayerMgr.Instance.GetMainHero ();
		if (hero == null)
		{
			return;
		}
		// The start delay only counts down on frames where a main hero exists.
		__wait_for_start_time -= Time.deltaTime;
		if (__wait_for_start_time < 0f)
		{
			float distance = Vector3.SqrMagnitude (hero.Position - transform.position);
			if (distance < __cast_radius)
			{
				// 对玩家产生作用
				List<ActorInfo> players = new List<ActorInfo> ();
				// 对玩家个人产生效果
				if (__ref_data.target == SceneBuffEffectTarget.self)
				{
					players.Add (hero.ActorData);
				} 
				else
				{
					// For other targets the hero's group is gathered first and then filtered by
					// the squared effect radius around the pickup.
					players.AddRange (
						DungeonMgr.Instance.GetCurrentDungeonStage ().BattleMgr.GetGroupActorList (hero.ActorData.GroupID));
					// Only the group's actors within the (squared) effect radius of the buff take it.
					players.RemoveAll (x => Vector3.SqrMagnitude (x.Position - transform.position) > __effect_radius);
				}
				for (int i = 0; i < players.Count; i++)
				{
					ActorInfo actor = players [i];
					// 添加BUFFID
					for (int j = 0; j < __ref_data.buffId.Count; j++)
					{
						actor.BuffMgr.AddBuff (__ref_data.buffId [j], -1);
					}
					// 添加SHIELDID
					for (int j = 0; j < __ref_data.shieldId.Count; j++)
					{
						// Shields given to any member are credited to the main hero as their
						// source.
						actor.ShieldMgr.Add (__ref_data.shieldId [j], hero.ActorData);
					}
					// 计算治疗
					int health_value = (int)(__ref_data.healPer * 0.0001f 
					                         * actor.Properties.Get (ActorPropertyType.MaxHp).Value 
					                         * (1f + actor.Properties.Get (ActorPropertyType.CureBounus).Value * 0.0001f))
					                   + skillLevel * __ref_data.healVal;
					actor.Properties.Hp.Value += health_value;
					actor.OnHeal (health_value, true);
				}
				if (__start_effect != null)
				{
					SFXPlay.Instance.StopSfx (__start_effect);
				}
				if (__last_effect != null)
				{
					SFXPlay.Instance.StopSfx (__last_effect);
				}
				if (__buff_effect != null && !string.IsNullOrEmpty (__buff_effect.EndEffect))
				{
					SFXPlay.Instance.PlayInPos (transform.position, __buff_effect.EndEffect);
				}
				// StarRatingController_GetSceneBuff counts each of these messages toward its
				// pickup goal.
				MsgSender.SendMsg(SendType.GetSceneBuff);
				DoDestroy ();
			}
		}
	}

	void DoDestroy ()
	{
		// The pickup is removed from the battle manager first, then the label and this object are
		// destroyed.
		DungeonMgr.Instance.GetCurrentDungeonStage ().BattleMgr.DelSceneBuff (this);
		Destroy (goText);
		Destroy (gameObject);
	}
}
