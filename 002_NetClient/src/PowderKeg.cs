/*
 * Drives an explosive barrel in a dungeon. Init places it from its config, and DoPreExplosion
 * starts a 2.5 second countdown with a warning ring, a lit effect and a floating timer. Update
 * counts down and calls DoPowderKegBoom when the time runs out. The blast runs a tenth of a second
 * later in a coroutine: it leaves the battle's barrel list, sets off other barrels within its
 * attack radius, damages eligible actors in that radius, then plays the explosion and destroys
 * itself. Distances are measured in the ground plane only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 爆炸桶
/// </summary>
public class PowderKeg : MonoBehaviour
{
	private UnityEngine.UI.Text txt_count;
	private PowderKegData data;
	private bool isInit = false, isBoom = false, isTrigger = false, isExploding = false;
	private float time = 0;

	private Animator animtor;
	private EffectCtrl warnEffect, litEffect;

	public void Init(int _id)
	{
		data = PowderKegData.GetRefData(_id);
		// An unknown id leaves isInit false, so Update never runs the countdown for this barrel.
		if (data == null)
			return;
		isInit = true;
		this.transform.position = data.Pos;
		this.transform.eulerAngles = data.Eur;
		this.transform.localScale = data.Scale;
	}

	void Awake()
	{
		animtor = this.gameObject.GetComponent<Animator>();
		Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl ("E_Range_Rectangle_1_1", 1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl ("E_901_Powdercask_1", 1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl ("E_901_Powdercask_2", 1);
		txt_count = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Txt_CountDown");
		txt_count.gameObject.SetActive(false);
	}

	void Update()
	{
		if (!isInit || isBoom)
			return;

		if (isTrigger)
		{
			time += Time.deltaTime;
			// Shows the time left with one decimal, clamped at 0, so 0.87 seconds elapsed displays
			// 1.6.
			txt_count.text = Mathf.Max(2.5f - time, 0).ToString("0.0");
			// 朝向镜头
			txt_count.transform.LookAt(OrbitFollowCameraCtrl.Instance.smoothFollow);
			txt_count.transform.eulerAngles = new Vector3(txt_count.transform.eulerAngles.x + 45, txt_count.transform.eulerAngles.y + 180, txt_count.transform.eulerAngles.z);
			if (time > 2.5f)
			{
				// isBoom is set first so Update stops before the blast coroutine removes the
				// object.
				isBoom = true;
				DoPowderKegBoom();
			}
		}
	}

	public void DoPreExplosion()
	{
		// Repeat calls are ignored, and Init must have succeeded first because data is read below.
		if (isTrigger)
			return;
		isTrigger = true;
		txt_count.transform.SetParent(SingletonMonoBehaviour<HUDRoot>.Instance.canvas01.transform);
		txt_count.transform.localScale = Vector3.one;
		txt_count.gameObject.SetActive(true);
		warnEffect = Singleton<SFXPlay>.Instance.PlayInPos(this.transform.position, "E_Range_Rectangle_1_1");
		// The ring's x and z scale is a quarter of the attack radius, so a radius of 8 gives 2.
		warnEffect.transform.localScale = new Vector3(0.25f * data.AttackRadius, 1, 0.25f * data.AttackRadius);
		litEffect = Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_901_Powdercask_2", data.Scale.x);
	}

	public void DoPowderKegBoom()
	{
		if (isExploding)
			return;
		isExploding = true;
		StartCoroutine("Co_DoPowderKegBoom");
	}

	IEnumerator Co_DoPowderKegBoom()
	{
		yield return new WaitForSeconds(0.1f);
		List<PowderKeg> powderKegList = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.powderKegList;
		if (powderKegList.Contains(this))
		{
			// Removed before the neighbour scan so the barrel never finds itself in range.
			powderKegList.Remove(this);
		}

		//引爆所有区域范围内的爆炸桶
		float distance = 0;
		// Neighbours already exploding ignore the extra call; each one removes itself from
		// the list only after its own 0.1 second wait.
		for(int i = 0; i < powderKegList.Count; i++)
		{
			distance = Vector2.Distance(new Vector2(transform.position.x,transform.position.z), new Vector2(powderKegList[i].transform.position.x, powderKegList[i].transform.position.z));
			if(distance < data.AttackRadius)
			{
				powderKegList[i].DoPowderKegBoom();
			}
		}

		//系统爆炸处理
		List<ActorInfo> actorInfoList = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList();
		for (int k = 0; k < actorInfoList.Count; k++)
		{
			distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(actorInfoList[k].Position.x, actorInfoList[k].Position.z));
			if (distance < data.AttackRadius)
			{
				//目标在受击列表中，构造受击参数并开始受击
				UnderAttackDealwithBase underAttackDealwithBase = actorInfoList[k].Actor.GetComponent<UnderAttackDealwithBase>();
				// Only actors whose hit handler is an ActorAttackedDeal take damage; others in
				// range are left alone.
				if (underAttackDealwithBase != null && underAttackDealwithBase is ActorAttackedDeal)
				{
					AttackInfo attackInfo = AttackInfo.Spawn();
					AttackResultInfo resultInfo = new AttackResultInfo();
					resultInfo.attackResult = EAttackResult.Normal;
					// Stays 0 outside tower, trial and level challenge dungeons, or when their
					// config is missing, so only the percentage part of the damage applies.
					float dropFactor = 0;
					switch(DungeonMgr.Instance.EDungeonType)
                    {
						case EDungeonType.Tower:
							var towerModel = PersistentMgr.Instance.GetInterface<ITowerModel>();
							var towerRef = RefTower.GetRefdata(towerModel.GetCurrentFightTowerId());
							if (towerRef != null)
							{
								dropFactor = towerRef.hpFix;
							}
							break;
						case EDungeonType.Trial:
							var trialModel = PersistentMgr.Instance.GetInterface<ITrialModel>();
							var trialRef = RefTrial.GetRefdata(trialModel.GetCurTrialId());
							if (trialRef != null)
							{
								dropFactor = trialRef.hpFix;
							}
							break;
						case EDungeonType.LevelChallenge:
							var challenge = DungeonMgr.Instance.GetCurrentDungeonStage().Challenge;
							if(challenge != null)
                            {
								dropFactor = challenge.hpFix;
							}
							break;
						default:
							break;
                    }
					// Negative hurt is damage: max hp times bombDmgPer plus bombDmgBase times the
					// dungeon factor, truncated. For example, max hp 1000, 0.1, 200 and 1.5 give
					// -400.
					resultInfo.hurt = -(int)(actorInfoList[k].Properties.MaxHp.Value * RefGeneral.GetFloatValue("bombDmgPer", 0f) + RefGeneral.GetFloatValue("bombDmgBase", 0f) * dropFactor);
					resultInfo.hitEffect = EHitEffect.KnockBack;
					attackInfo.result = resultInfo;
					underAttackDealwithBase.PushAttacked(attackInfo);
				}
			}
		}
		//播放爆炸特效
		Singleton<SFXPlay>.Instance.PlayInPos(transform.position, "E_901_Powdercask_1", data.Scale.x);
		DoDestory();
	}

	/// <summary>
	/// The countdown text is removed separately because DoPreExplosion moved it under the HUD
	/// canvas, outside this object.
	/// </summary>
	void DoDestory()
	{
		if (warnEffect != null)
			Destroy(warnEffect.gameObject);
		if (litEffect != null)
			Destroy(litEffect.gameObject);
		if (txt_count != null)
			Destroy(txt_count.gameObject);
		Destroy(this.gameObject);
	}
}
